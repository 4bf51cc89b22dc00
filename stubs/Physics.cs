// Stand-in for Unity's physics (UnityEngine): colliders, rigidbodies, rays, overlaps, trigger and collision messages, written for this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    /// <summary>Reads the project's layer table, ProjectSettings/TagManager.asset: one "- Name" line a layer.</summary>
    public static class LayerMask
    {
        static string[] layers;

        public static int NameToLayer(string layerName)
        {
            if (layers == null)
            {
                // A missing TagManager.asset makes this throw in this stub; Unity reads no file to
                // look up a layer.
                var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"));
                layers = lines.SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-"))
                    .Select(l => l.Trim().Substring(1).Trim()).ToArray();
            }
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(layers, layerName);
        }
    }

    public abstract class Collider : Component
    {
        static int count;
        internal readonly int id = ++count;
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The collider's own rigidbody or its nearest ancestor's.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    var body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy && gameObject.inScene;
        internal override bool Enabled => enabled;

        /// <summary>Signed distance from a world point to the collider's surface (negative inside).</summary>
        internal abstract float Distance(Vector3 p);
        /// <summary>Spheres and capsules: a segment swept by a radius. Boxes have none.</summary>
        internal virtual bool Core(out Vector3 a, out Vector3 b, out float radius) { a = b = Vector3.zero; radius = 0; return false; }
        public abstract Bounds bounds { get; }
        internal float Reach => bounds.extents.magnitude;

        internal virtual bool Raycast(Ray ray, float max, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.up;
            for (int i = 0; i < 400 && distance <= max; i++)
            {
                float d = Distance(ray.GetPoint(distance));
                if (d < 1e-4f) { normal = Gradient(ray.GetPoint(distance)); return true; }
                distance += d;
            }
            return false;
        }

        internal Vector3 Gradient(Vector3 p)
        {
            const float e = 1e-3f;
            var g = new Vector3(Distance(p + new Vector3(e, 0, 0)) - Distance(p - new Vector3(e, 0, 0)),
                Distance(p + new Vector3(0, e, 0)) - Distance(p - new Vector3(0, e, 0)),
                Distance(p + new Vector3(0, 0, e)) - Distance(p - new Vector3(0, 0, e)));
            return g.sqrMagnitude < 1e-12f ? Vector3.up : g.normalized;
        }

        protected static float MaxAbs(Vector3 v) => Mathf.Max(Math.Abs(v.x), Mathf.Max(Math.Abs(v.y), Math.Abs(v.z)));
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal Vector3 Half => Physics.Abs(Vector3.Scale(transform.lossyScale, size)) / 2;
        internal Vector3 Center => transform.TransformPoint(center);
        Vector3 Local(Vector3 p) => Quaternion.Inverse(transform.rotation) * (p - Center);

        internal override float Distance(Vector3 p)
        {
            Vector3 l = Local(p), h = Half;
            var q = new Vector3(Math.Abs(l.x) - h.x, Math.Abs(l.y) - h.y, Math.Abs(l.z) - h.z);
            return Vector3.Max(q, Vector3.zero).magnitude + Mathf.Min(Mathf.Max(q.x, Mathf.Max(q.y, q.z)), 0);
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 h = Half, e = Vector3.zero;
                Quaternion r = transform.rotation;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = r * (i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward) * h[i];
                    e += Physics.Abs(axis);
                }
                return new Bounds(Center, e * 2);
            }
        }

        internal override bool Raycast(Ray ray, float max, out float distance, out Vector3 normal)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 o = Local(ray.origin), d = inv * ray.direction, h = Half;
            float near = 0, far = max;
            int axis = -1;
            normal = Vector3.zero;
            distance = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f) { if (Math.Abs(o[i]) > h[i]) return false; continue; }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near) { near = t1; axis = i; }
                far = Math.Min(far, t2);
                if (near > far) return false;
            }
            if (axis < 0) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1 : 1;
            normal = transform.rotation * n;
            distance = near;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override bool Core(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(center);
            r = radius * MaxAbs(transform.lossyScale);
            return true;
        }
        internal override float Distance(Vector3 p) { Core(out var c, out _, out float r); return (p - c).magnitude - r; }
        public override Bounds bounds { get { Core(out var c, out _, out float r); return new Bounds(c, Vector3.one * r * 2); } }
    }

    /// <summary>Upright along its local y axis.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override bool Core(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = transform.lossyScale;
            r = radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.z));
            float half = Mathf.Max(0, height * Math.Abs(s.y) / 2 - r);
            Vector3 c = transform.TransformPoint(center), up = transform.up * half;
            a = c - up; b = c + up;
            return true;
        }
        internal override float Distance(Vector3 p) { Core(out var a, out var b, out float r); return (p - Physics.ClosestOnSegment(a, b, p)).magnitude - r; }
        public override Bounds bounds
        {
            get
            {
                Core(out var a, out var b, out float r);
                Vector3 min = Vector3.Min(a, b) - Vector3.one * r, max = Vector3.Max(a, b) + Vector3.one * r;
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    /// <summary>
    /// This stub has an empty body, so it links nothing; in Unity a CharacterJoint constrains the
    /// body to the one it is connected to.
    /// </summary>
    public class CharacterJoint : Component { }

    public class Rigidbody : Component
    {
        public float mass = 1;
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
        internal Vector3 pending;

        /// <summary>Changes the velocity at the next physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: pending += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: pending += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: pending += force / mass; break;
                default: pending += force; break;
            }
        }
    }

    public struct ContactPoint { public Vector3 point, normal; }

    public class Collision
    {
        internal ContactPoint contact;
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        /// <summary>
        /// The index is ignored in this stub, and the single stored contact always comes back;
        /// Unity gives the contact at that index and throws when the index is out of range.
        /// </summary>
        public ContactPoint GetContact(int index) => contact;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider { get; internal set; }
        /// <summary>The attached rigidbody's transform, else the collider's.</summary>
        public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Dictionary<(int, int), (Collider, Collider)> triggerPairs = new Dictionary<(int, int), (Collider, Collider)>();
        static Dictionary<(int, int), (Collider, Collider)> collisionPairs = new Dictionary<(int, int), (Collider, Collider)>();

        internal static void Clear() { triggerPairs.Clear(); collisionPairs.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        static Collider[] Colliders() => Engine.ActiveComponents().OfType<Collider>().Where(c => c.Live).ToArray();

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal) =>
            Raycast(origin, direction, out _, maxDistance, layerMask, query);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
        {
            var hits = RaycastAll(origin, direction, maxDistance, layerMask, query);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>Every hit, nearest first; a collider that holds the origin is not hit.</summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
        {
            var ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore)) continue;
                if (c.Distance(origin) < 0) continue;
                if (c.Raycast(ray, maxDistance, out float d, out Vector3 n) && d <= maxDistance)
                    hits.Add(new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Distance(position) < radius).ToArray();

        internal static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            return len < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        /// <summary>Whether a and b overlap; normal points from b toward a, depth is how far a must move out.</summary>
        internal static bool Contact(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            normal = Vector3.up; depth = 0; point = Vector3.zero;
            if ((a.bounds.center - b.bounds.center).magnitude > a.Reach + b.Reach) return false;
            if (a.Core(out var a0, out var a1, out float ra)) return SegmentContact(a0, a1, ra, b, 1, out normal, out depth, out point);
            if (b.Core(out var b0, out var b1, out float rb)) return SegmentContact(b0, b1, rb, a, -1, out normal, out depth, out point);
            return BoxContact((BoxCollider)a, (BoxCollider)b, out normal, out depth, out point);
        }

        static bool SegmentContact(Vector3 s0, Vector3 s1, float radius, Collider other, float sign, out Vector3 normal, out float depth, out Vector3 point)
        {
            float lo = 0, hi = (s1 - s0).sqrMagnitude < 1e-12f ? 0 : 1;
            for (int i = 0; i < 40 && hi > lo; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (other.Distance(Vector3.Lerp(s0, s1, m1)) < other.Distance(Vector3.Lerp(s0, s1, m2))) hi = m2; else lo = m1;
            }
            Vector3 p = Vector3.Lerp(s0, s1, (lo + hi) / 2);
            float d = other.Distance(p);
            Vector3 g = other.Gradient(p);
            normal = g * sign;
            depth = radius - d;
            point = p - g * d;
            return d < radius;
        }

        static bool BoxContact(BoxCollider a, BoxCollider b, out Vector3 normal, out float depth, out Vector3 point)
        {
            Quaternion ra = a.transform.rotation, rb = b.transform.rotation;
            Vector3 ha = a.Half, hb = b.Half, d = a.Center - b.Center;
            Vector3[] axesA = { ra * Vector3.right, ra * Vector3.up, ra * Vector3.forward }, axesB = { rb * Vector3.right, rb * Vector3.up, rb * Vector3.forward };
            var axes = axesA.Concat(axesB).Concat(axesA.SelectMany(x => axesB.Select(y => Vector3.Cross(x, y)))).Where(x => x.sqrMagnitude > 1e-6f);
            normal = Vector3.up; depth = float.MaxValue; point = (a.Center + b.Center) / 2;
            foreach (Vector3 raw in axes)
            {
                Vector3 l = raw.normalized;
                float reach = 0;
                for (int i = 0; i < 3; i++) reach += ha[i] * Math.Abs(Vector3.Dot(axesA[i], l)) + hb[i] * Math.Abs(Vector3.Dot(axesB[i], l));
                float along = Vector3.Dot(d, l), overlap = reach - Math.Abs(along);
                if (overlap <= 0) return false;
                if (overlap < depth) { depth = overlap; normal = along >= 0 ? l : -l; }
            }
            return true;
        }

        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x && Math.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y &&
            Math.Abs(a.center.z - b.center.z) <= a.extents.z + b.extents.z;

        static (int, int) Key(Collider a, Collider b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

        /// <summary>Sends a physics message to the collider's object and to its rigidbody's, if that is another.</summary>
        static void Tell(Collider receiver, string message, object arg)
        {
            if (receiver.destroyed) return;
            GameObject own = receiver.gameObject, body = receiver.attachedRigidbody?.gameObject;
            own.SendMessage(message, arg);
            if (body != null && body != own) body.SendMessage(message, arg);
        }

        /// <summary>One fixed step: bodies move (swept, pushed out of solid colliders), then collision and trigger messages.</summary>
        internal static void Simulate(float dt)
        {
            var colliders = Colliders();
            var bodyOf = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var boxes = colliders.ToDictionary(c => c, c => c.bounds);
            var contacts = new Dictionary<(int, int), (Collider, Collider, Vector3, Vector3)>();
            var bodies = Engine.ActiveComponents().OfType<Rigidbody>().ToArray();
            foreach (var body in bodies)
            {
                if (body.destroyed) continue;
                if (body.isKinematic) { body.pending = Vector3.zero; continue; }
                body.velocity += body.pending + (body.useGravity ? gravity * dt : Vector3.zero);
                body.pending = Vector3.zero;
                var own = colliders.Where(c => !c.isTrigger && bodyOf[c] == body).ToArray();
                Vector3 move = body.velocity * dt;
                var sweep = own.Select(c => boxes[c]).Select(b => new Bounds(b.center + move / 2, b.size + Abs(move) + Vector3.one * 0.1f)).ToArray();
                var others = colliders.Where(c => !c.isTrigger && bodyOf[c] != body && sweep.Any(b => Overlap(b, boxes[c]))).ToArray();
                float size = own.Length == 0 ? 1 : own.Min(c => Mathf.Min(boxes[c].size.x, Mathf.Min(boxes[c].size.y, boxes[c].size.z)));
                int steps = others.Length == 0 ? 1 : Mathf.Clamp((int)Math.Ceiling(move.magnitude / Mathf.Max(size * 0.4f, 0.01f)), 1, 200);
                for (int i = 0; i < steps; i++)
                {
                    // Only position is ever moved in this stub, and a body's rotation never
                    // changes, unlike Unity, which also turns bodies by their angular velocity.
                    body.transform.position += body.velocity * dt / steps;
                    foreach (var a in own)
                        foreach (var b in others)
                        {
                            if (!b.Live || !Contact(a, b, out Vector3 n, out float depth, out Vector3 p)) continue;
                            contacts[Key(a, b)] = (a, b, p, n);
                            // The moving body alone is pushed out, and mass plays no part, even
                            // against another rigidbody; Unity shares the separation and the
                            // impulse between two dynamic bodies.
                            body.transform.position += n * depth;
                            float into = Vector3.Dot(body.velocity, n);
                            if (into < 0) body.velocity -= n * into;
                        }
                }
            }

            var previous = collisionPairs;
            collisionPairs = contacts.ToDictionary(c => c.Key, c => (c.Value.Item1, c.Value.Item2));
            // Only OnCollisionEnter is sent in this stub; Unity also sends OnCollisionStay and
            // OnCollisionExit.
            foreach (var (key, (a, b, p, n)) in contacts)
            {
                if (previous.ContainsKey(key)) continue;
                Tell(a, "OnCollisionEnter", new Collision { collider = b, contact = new ContactPoint { point = p, normal = n } });
                Tell(b, "OnCollisionEnter", new Collision { collider = a, contact = new ContactPoint { point = p, normal = -n } });
            }

            var live = colliders.Where(c => c.Live).ToArray();
            boxes = live.ToDictionary(c => c, c => c.bounds);
            var current = new Dictionary<(int, int), (Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody ba = bodyOf[a], bb = bodyOf[b];
                    if ((ba == null && bb == null) || ba == bb || !Overlap(boxes[a], boxes[b])) continue;
                    if (Contact(a, b, out _, out _, out _)) current[Key(a, b)] = (a, b);
                }
            foreach (var (key, (a, b)) in current)
            {
                if (!a.Live || !b.Live) continue;
                string message = triggerPairs.ContainsKey(key) ? "OnTriggerStay" : "OnTriggerEnter";
                Tell(a, message, b);
                if (b.Live && a.Live) Tell(b, message, a);
            }
            foreach (var (key, (a, b)) in triggerPairs)
            {
                if (current.ContainsKey(key) || !a.Live || !b.Live) continue;
                Tell(a, "OnTriggerExit", b);
                Tell(b, "OnTriggerExit", a);
            }
            triggerPairs = current;
        }
    }
}
