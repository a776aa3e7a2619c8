// Stand-in for Unity's engine: Time, Input (set by the host each frame), Debug, Resources, materials,
// renderers, lights, cameras, canvases, UI images, scenes, navigation and Assertions. Nothing is drawn;
// navigation walks straight, with no navmesh.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public static class Input
    {
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), requested = new HashSet<KeyCode>();
        static Dictionary<string, float> axes = new Dictionary<string, float>(), requestedAxes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];

        /// <summary>Stand-in only: what the host holds from the next frame on.</summary>
        public static void Hold(IEnumerable<KeyCode> keys, IDictionary<string, float> axisValues)
        {
            requested = new HashSet<KeyCode>(keys);
            requestedAxes = new Dictionary<string, float>(axisValues);
        }
        /// <summary>Stand-in only: the names of the plugged joysticks.</summary>
        public static void PlugJoysticks(params string[] names) { joysticks = names; }

        internal static void NextFrame()
        {
            last = held;
            held = new HashSet<KeyCode>(requested);
            axes = new Dictionary<string, float>(requestedAxes);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && last.Contains(key);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
        /// <summary>
        /// Returns the host's value as set, with no smoothing, and 0 for an unknown name, while
        /// Unity smooths keyboard axes and throws an ArgumentException for an axis that is not set
        /// up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static string[] GetJoystickNames() => (string[])joysticks.Clone();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out Object asset))
            {
                string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
                bool found = Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Any();
                // A matching file only yields a new, empty instance of T named after the path, and
                // its content is never read, unlike Unity, which loads the asset itself; a missing
                // path is cached as null too.
                asset = found ? (Object)Activator.CreateInstance(typeof(T)) : null;
                if (found) asset.name = Path.GetFileName(path);
                loaded[path] = asset;
            }
            return asset as T;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }
        public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
        public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float v) ? v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = { new Material() };
        [NonSerialized] bool instanced;

        void Instance()
        {
            if (!instanced) sharedMaterials = sharedMaterials.Select(m => new Material(m)).ToArray();
            instanced = true;
        }
        public Material material
        {
            get { Instance(); return sharedMaterials[0]; }
            set { Instance(); sharedMaterials[0] = value; }
        }
        public Material[] materials
        {
            get { Instance(); return (Material[])sharedMaterials.Clone(); }
            set { sharedMaterials = (Material[])value.Clone(); instanced = true; }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60, aspect = 16f / 9f;

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
            return new Vector3(0.5f + p.x / (h * aspect) * 0.5f, 0.5f + p.y / h * 0.5f, p.z);
        }
    }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        Material assigned;
        public Material material { get => assigned ?? (assigned = new Material()); set => assigned = value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int? pending;
        static int active = -1;

        /// <summary>Stand-in only: the host registers how the scene of a build index is built.</summary>
        public static void Register(int buildIndex, Action build) { scenes[buildIndex] = build; }
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending.Value;
            pending = null;
            // Every object is destroyed on a load, unlike Unity, which keeps the objects marked
            // with DontDestroyOnLoad.
            Engine.Clear();
            scenes[active]();
        }
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public class NavMeshPath
    {
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, angularSpeed = 120, stoppingDistance;
        Vector3? destination;
        Vector3 currentVelocity;
        bool velocityFromScript;

        public Vector3 velocity { get => currentVelocity; set { currentVelocity = value; velocityFromScript = true; } }
        public bool SetDestination(Vector3 target) { destination = target; return true; }

        /// <summary>Complete when a solid static collider lies under the target.</summary>
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            bool ground = Physics.Casts(targetPosition + Vector3.up * 0.5f, 0, Vector3.down, Mathf.Infinity, ~0, c => !c.isTrigger && c.gameObject.isStatic).Any();
            path.status = ground ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
            return ground;
        }

        internal void Move()
        {
            float dt = Time.deltaTime;
            if (velocityFromScript) { transform.position += currentVelocity * dt; velocityFromScript = false; return; }
            if (destination == null) return;
            Vector3 to = destination.Value - transform.position;
            to.y = 0;
            float distance = to.magnitude;
            if (distance <= stoppingDistance || distance < 1e-3f) { currentVelocity = Vector3.zero; return; }
            Vector3 dir = to / distance;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), angularSpeed * dt);
            currentVelocity = dir * speed;
            transform.position += dir * Math.Min(speed * dt, distance);
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Has no members, unlike Unity's Assert with IsTrue, AreEqual and the others.
    /// </summary>
    public static class Assert { }
}
