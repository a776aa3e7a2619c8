// Stand-in for Unity's engine: a plain physics stand-in, no real solver. Colliders are spheres,
// upright capsules, axis-aligned boxes (a MeshCollider is a unit box scaled by its transform).
// Rigidbodies fall, move by their velocity (swept when fast), turn by their angular velocity and are
// pushed out of solid colliders, losing the velocity into the surface and some sliding speed to
// friction. No bounciness, mass response, joints or layer collision matrix.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName)
        {
            // An unknown name is added as a new layer and its index returned, while Unity's
            // NameToLayer gives -1 for a name not defined in its settings. So GetMask here sets a
            // bit for every name, where Unity skips unknown ones. For example, the first new name
            // lands at index 8, giving mask bit 256.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }
        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, n) => mask | 1 << NameToLayer(n));
    }

    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }

    public class PhysicMaterial : Object
    {
        public float staticFriction = 0.6f, dynamicFriction = 0.6f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
        public float mass = 1;
        public RigidbodyConstraints constraints;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
    }

    public class Collider2D : Object { }
    public class Collision2D { }

    /// <summary>A convex shape: a point, segment or box core grown by a radius.</summary>
    internal struct Shape
    {
        public int kind; // 0 point, 1 segment, 2 box (a = min, b = max)
        public Vector3 a, b;
        public float r;

        public Vector3 Center => kind == 0 ? a : (a + b) * 0.5f;

        public Vector3 Closest(Vector3 p)
        {
            if (kind == 0) return a;
            if (kind == 2) return new Vector3(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z));
            Vector3 ab = b - a;
            float t = ab.sqrMagnitude < 1e-10f ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
            return a + ab * t;
        }

        public float Distance(Vector3 p) => (p - Closest(p)).magnitude - r;

        /// <summary>Closest points of the two cores: exact for two boxes, alternating projection otherwise.</summary>
        public static void ClosestPoints(Shape s, Shape o, out Vector3 ps, out Vector3 po)
        {
            ps = po = default;
            if (s.kind == 2 && o.kind == 2)
            {
                for (int i = 0; i < 3; i++)
                {
                    float lo = Math.Max(s.a[i], o.a[i]), hi = Math.Min(s.b[i], o.b[i]);
                    if (lo <= hi) { ps[i] = po[i] = (lo + hi) * 0.5f; }
                    else if (s.b[i] < o.a[i]) { ps[i] = s.b[i]; po[i] = o.a[i]; }
                    else { ps[i] = s.a[i]; po[i] = o.b[i]; }
                }
                return;
            }
            po = o.Closest(s.Center);
            ps = s.Closest(po);
            for (int i = 0; i < 24; i++) { po = o.Closest(ps); ps = s.Closest(po); }
        }

        /// <summary>Whether the shapes touch; the normal points from o to s, depth is the overlap.</summary>
        public static bool Contact(Shape s, Shape o, out Vector3 normal, out float depth)
        {
            ClosestPoints(s, o, out Vector3 ps, out Vector3 po);
            Vector3 d = ps - po;
            float dist = d.magnitude;
            if (dist > 1e-5f)
            {
                normal = d / dist;
                depth = s.r + o.r - dist;
                return depth >= -1e-4f;
            }
            // The cores overlap: the other shape goes out along the axis of least overlap with the box.
            normal = Vector3.up;
            depth = 0;
            if (s.kind == 2 || o.kind == 2)
            {
                Shape box = o.kind == 2 ? o : s, other = o.kind == 2 ? s : o;
                Vector3 p = o.kind == 2 ? ps : po;
                depth = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = default;
                    axis[i] = 1;
                    float up = box.b[i] - (other.kind == 2 ? other.a[i] : p[i]), down = (other.kind == 2 ? other.b[i] : p[i]) - box.a[i];
                    if (up < depth) { depth = up; normal = axis; }
                    if (down < depth) { depth = down; normal = -axis; }
                }
                if (o.kind != 2) normal = -normal;
            }
            depth += s.r + o.r;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        [NonSerialized] PhysicMaterial instanced;
        public PhysicMaterial material { get => instanced ?? (instanced = new PhysicMaterial()); set => instanced = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Shape Shape => default;
        protected static float Max(Vector3 v) => Math.Max(Math.Abs(v.x), Math.Max(Math.Abs(v.y), Math.Abs(v.z)));
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Shape Shape => new Shape { a = transform.TransformPoint(center), r = radius * Max(transform.lossyScale) };
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Shape Shape
        {
            get
            {
                Vector3 scale = transform.lossyScale, c = transform.TransformPoint(center);
                float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
                Vector3 half = transform.up * Math.Max(0, height * Math.Abs(scale.y) * 0.5f - r);
                return new Shape { kind = 1, a = c - half, b = c + half, r = r };
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Shape Shape
        {
            get
            {
                Vector3 c = transform.TransformPoint(center), s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Shape { kind = 2, a = c - s, b = c + s };
            }
        }
    }

    public class MeshCollider : Collider
    {
        internal override Shape Shape
        {
            get
            {
                Vector3 s = transform.lossyScale * 0.5f;
                s = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
                return new Shape { kind = 2, a = transform.position - s, b = transform.position + s };
            }
        }
    }

    public static class Physics
    {
        /// <summary>
        /// This is a read-only field in this stub, while Unity's Physics.gravity is a property that
        /// can be set at run time.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider, bool)> contacts = new HashSet<(Collider, Collider, bool)>();

        static IEnumerable<Collider> Colliders(int mask) =>
            Engine.ActiveComponents().OfType<Collider>().Where(c => (mask & 1 << c.gameObject.layer) != 0 && c.enabled && !c.destroyed);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            Overlap(new Shape { a = position, r = radius }, layerMask);
        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask) =>
            Overlap(new Shape { kind = 1, a = point0, b = point1, r = radius }, layerMask);
        static Collider[] Overlap(Shape shape, int mask) => Colliders(mask).Where(c => Shape.Contact(c.Shape, shape, out _, out float depth) && depth >= 0).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            SphereCast(origin, 0, direction, out hitInfo, maxDistance, layerMask);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = Casts(origin, radius, direction, maxDistance, layerMask, c => true).Where(h => h.distance > 0 || h.point != Vector3.zero)
                .OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) =>
            Casts(origin, radius, direction, maxDistance, layerMask, c => true).ToArray();

        /// <summary>Every collider the moving sphere meets; one it starts in gives distance 0 and point zero.</summary>
        internal static IEnumerable<RaycastHit> Casts(Vector3 origin, float radius, Vector3 direction, float maxDistance, int mask, Func<Collider, bool> filter)
        {
            Vector3 dir = direction.normalized;
            foreach (Collider c in Colliders(mask).Where(filter).ToArray())
            {
                Shape s = c.Shape;
                s.r += radius;
                if (s.Distance(origin) <= 0)
                {
                    if (radius > 0) yield return new RaycastHit { collider = c, normal = -dir };
                    continue;
                }
                float t = 0;
                for (int i = 0; i < 400 && t <= maxDistance; i++)
                {
                    Vector3 p = origin + dir * t;
                    float d = s.Distance(p);
                    if (d < 1e-4f)
                    {
                        Vector3 n = (p - s.Closest(p)).normalized;
                        yield return new RaycastHit { collider = c, distance = t, normal = n, point = p - n * radius };
                        break;
                    }
                    // A box is crossed slab by slab so that grazing rays do not crawl.
                    t += s.kind == 2 ? Math.Max(d, BoxStep(s, p, dir)) : d;
                }
            }
        }

        static float BoxStep(Shape s, Vector3 p, Vector3 dir)
        {
            float enter = 0;
            for (int i = 0; i < 3; i++)
            {
                float lo = s.a[i] - s.r, hi = s.b[i] + s.r;
                if (p[i] < lo && dir[i] > 0) enter = Math.Max(enter, (lo - p[i]) / dir[i]);
                else if (p[i] > hi && dir[i] < 0) enter = Math.Max(enter, (hi - p[i]) / dir[i]);
                else if (p[i] < lo || p[i] > hi) return float.MaxValue;
            }
            return enter * 0.999f;
        }

        /// <summary>One physics step: every body moves, is pushed out of solid colliders, then contacts report.</summary>
        internal static void Step(float dt)
        {
            Collider[] all = Colliders(~0).ToArray();
            // Each collider's body, found once a step rather than once a pair and substep.
            Dictionary<Collider, Rigidbody> bodyOf = all.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider, bool)>();
            foreach (Rigidbody body in Engine.ActiveComponents().OfType<Rigidbody>().ToArray())
            {
                Collider[] own = all.Where(c => bodyOf[c] == body).ToArray();
                Collider[] others = all.Where(c => bodyOf[c] != body).ToArray();
                // Kinematic bodies still record contacts with every collider they touch. So
                // collision messages arrive for kinematic-against-static and
                // kinematic-against-kinematic pairs, which Unity's collision matrix leaves silent,
                // while trigger messages for those pairs match Unity.
                if (body.isKinematic) { Touch(body, own, others, now, false); continue; }
                if (body.useGravity) body.velocity += gravity * dt;
                Vector3 move = body.velocity * dt;
                float size = own.Length == 0 ? 0.5f : own.Min(c => { Shape s = c.Shape; return Math.Max(s.r, s.kind == 2 ? (s.b - s.a).magnitude * 0.25f : 0); });
                int steps = Math.Min(100, Math.Max(1, (int)Math.Ceiling(move.magnitude / Math.Max(size, 0.01f))));
                for (int i = 0; i < steps; i++)
                {
                    body.transform.position += body.velocity * (dt / steps);
                    Touch(body, own, others, now, true);
                }
                Vector3 w = body.angularVelocity;
                RigidbodyConstraints k = body.constraints;
                // Only the rotation freezes are honoured here. The FreezePosition flags are
                // ignored, while Unity holds those axes still.
                w = new Vector3((k & RigidbodyConstraints.FreezeRotationX) != 0 ? 0 : w.x, (k & RigidbodyConstraints.FreezeRotationY) != 0 ? 0 : w.y, (k & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0 : w.z);
                if (w != Vector3.zero) body.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * body.transform.rotation;
            }

            // Only Enter and Exit are reported. Unity also sends OnCollisionStay and OnTriggerStay
            // for each step a contact lasts, which this stub never does.
            foreach (var pair in now.Except(contacts).ToArray())
                Report(pair, "Enter");
            foreach (var pair in contacts.Except(now).Where(p => p.Item1 && p.Item2).ToArray())
                Report(pair, "Exit");
            contacts = now;
        }

        static void Touch(Rigidbody body, Collider[] own, Collider[] others, HashSet<(Collider, Collider, bool)> now, bool push)
        {
            foreach (Collider c in own)
                foreach (Collider other in others)
                {
                    if (!Shape.Contact(c.Shape, other.Shape, out Vector3 normal, out float depth)) continue;
                    bool trigger = c.isTrigger || other.isTrigger;
                    now.Add(c.id < other.id ? (c, other, trigger) : (other, c, trigger));
                    if (trigger || !push || depth <= 0) continue;
                    body.transform.position += normal * depth;
                    float into = Vector3.Dot(body.velocity, normal);
                    if (into >= 0) continue;
                    // The speed stopped by the surface, times the friction, comes off the sliding speed.
                    body.velocity -= normal * into;
                    Vector3 slide = body.velocity - normal * Vector3.Dot(body.velocity, normal);
                    float friction = (c.material.dynamicFriction + other.material.dynamicFriction) * 0.5f;
                    body.velocity -= slide.normalized * Math.Min(slide.magnitude, -into * friction);
                    body.angularVelocity *= 1 - Math.Min(1, friction);
                }
        }

        static void Report((Collider a, Collider b, bool trigger) pair, string phase)
        {
            Send(pair.a, pair.b, pair.trigger, phase);
            Send(pair.b, pair.a, pair.trigger, phase);
        }

        static void Send(Collider to, Collider other, bool trigger, string phase)
        {
            // The Collision passed here carries only the other collider, without Unity's contact
            // points, relative velocity and impulse.
            object arg = trigger ? (object)other : new Collision { collider = other };
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            GameObject bodyObject = to.attachedRigidbody?.gameObject;
            to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (bodyObject != null && bodyObject != to.gameObject)
                bodyObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
