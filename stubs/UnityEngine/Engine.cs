// Stand-in for Unity's engine: the player loop that Unity runs (Awake, Start, FixedUpdate with the
// physics step, Update, coroutines, LateUpdate, end of frame, destruction, scene loads), messages by
// reflection, Instantiate as a deep copy and the serializer's defaults. Engine.Frame is the stand-in's
// own entry point: the host runs one frame with it. No editor callbacks, no OnEnable/OnDisable/OnDestroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time, fixedTime;
        internal static int frame;

        /// <summary>Runs one frame of the player loop, deltaTime seconds of real time long.</summary>
        public static void Frame(float deltaTime)
        {
            frame++;
            Input.NextFrame();
            foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started).ToArray())
            {
                mb.started = true;
                Call(mb, "Start", null);
            }

            double target = time + deltaTime * Time.timeScale;
            Time.deltaTime = Time.fixedDeltaTime;
            // The number of fixed steps has no cap, so a long frame runs every step its scaled
            // time holds, e.g. 1 second at 0.02 gives 50 FixedUpdate calls, while Unity limits the
            // time one frame advances with Time.maximumDeltaTime.
            while (Time.timeScale > 0 && fixedTime + Time.fixedDeltaTime <= target + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                time = fixedTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            time = target;
            Time.deltaTime = deltaTime * Time.timeScale;

            Broadcast("Update");
            foreach (NavMeshAgent agent in ActiveComponents().OfType<NavMeshAgent>().Where(a => a.enabled).ToArray())
                agent.Move();
            Resume(c => !c.endOfFrame && (c.until > 0 ? time >= c.until : c.frame < frame));
            Broadcast("LateUpdate");
            Resume(c => c.endOfFrame);

            foreach (var d in doomed.Where(d => d.due <= time).ToArray())
            {
                doomed.Remove(d);
                DestroyNow(d.obj);
            }
            SceneManager.LoadPending();
        }

        /// <summary>The components of every object active in the hierarchy, in creation order.</summary>
        internal static IEnumerable<Component> ActiveComponents() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components);

        static IEnumerable<MonoBehaviour> Behaviours() =>
            ActiveComponents().OfType<MonoBehaviour>().Where(b => b.awoken && b.enabled && !b.destroyed);

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.started).ToArray())
                if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, message, null);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls the named message method on a behaviour; false when it has none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { value } : null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        internal static void Wake(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Wake(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { c.done = true; coroutines.Remove(c); return; }
            c.frame = frame;
            c.endOfFrame = c.routine.Current is WaitForEndOfFrame;
            // Any other yield value, a yielded Coroutine included, resumes on the next frame,
            // while Unity waits for a yielded Coroutine to finish before resuming.
            c.until = c.routine.Current is WaitForSeconds w ? time + Math.Max(w.seconds, 1e-6) : 0;
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (due(c)) Advance(c);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) doomed.Add((obj, time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component c)
                c.gameObject.components.Remove(c);
        }

        internal static void Clear()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            coroutines.Clear();
            doomed.Clear();
        }

        internal static T Instantiate<T>(T original, Transform parent, bool hasParent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component comp ? comp.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            if (hasParent && parent) { copy.transform.parentTransform = parent; parent.children.Add(copy.transform); }
            if (position.HasValue) { copy.transform.position = position.Value; copy.transform.rotation = rotation.Value; }
            if (copy.activeInHierarchy) Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.layer = source.layer;
            go.isStatic = source.isStatic;
            go.activeSelf = source.activeSelf;
            source.transform.CopyPoseTo(go.transform);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                Transform t = CopyTree(child.gameObject, map).transform;
                t.parentTransform = go.transform;
                go.transform.children.Add(t);
            }
            return go;
        }

        static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (all || engine || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
            }
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType(), !(source is Object)))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l when l.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(l.GetType());
                    foreach (object item in l) list.Add(CopyValue(item, map));
                    return list;
            }
            Type type = value.GetType();
            if (!type.IsClass || type == typeof(string) || !type.IsSerializable) return value;
            object copy = New(type);
            CopyFields(value, copy, map);
            return copy;
        }

        static object New(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

        /// <summary>As Unity's loader: no serialized array, list or serializable class field stays null.</summary>
        internal static void SetSerializedDefaults(object target)
        {
            if (target.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (FieldInfo f in Fields(target.GetType(), !(target is Object)).Where(f => f.GetValue(target) == null))
            {
                Type t = f.FieldType;
                if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && t.IsSerializable && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t))
                {
                    object value = New(t);
                    SetSerializedDefaults(value);
                    f.SetValue(target, value);
                }
            }
        }
    }
}
