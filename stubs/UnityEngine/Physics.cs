// Stand-in for Unity's physics: BoxCollider and BoxCollider2D are axis-aligned boxes; raycasts return
// the nearest box on the mask's layers; two enabled colliders that begin or end overlapping get
// OnTriggerEnter/OnTriggerExit (the 2D forms for 2D colliders); Rigidbody2D moves by its velocity and
// gravity scale, and a falling one whose own 2D box is solid lands on a solid 2D box it meets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
        public Vector3 size => extents * 2;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public abstract class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get; set; }
        public abstract Bounds bounds { get; }
        internal bool Live => m_Enabled && !destroyed && owner != null && owner.activeInHierarchy && !owner.isPrefab;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                // Rotation is ignored, so the box stays the scaled size; in Unity, bounds grows to
                // enclose a rotated box.
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public abstract Bounds bounds { get; }
        internal bool Live => enabled && !destroyed && owner != null && owner.activeInHierarchy && !owner.isPrefab;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.TransformPoint(offset);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        static readonly HashSet<(Component, Component)> touching = new HashSet<(Component, Component)>();

        static Physics() => Engine.OnReset(touching.Clear);

        static bool InMask(Component c, int mask) => (mask & (1 << c.gameObject.layer)) != 0;

        /// <summary>Slab test of a ray against a box: the entry distance, or null when missed or when
        /// the ray starts inside (a 3D ray does not see the box it starts in).</summary>
        static float? Entry(Bounds b, Vector3 o, Vector3 d, int dims, bool hitInside)
        {
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            for (int i = 0; i < dims; i++)
            {
                double lo = b.min[i], hi = b.max[i];
                if (Math.Abs(d[i]) < 1e-9) { if (o[i] < lo || o[i] > hi) return null; continue; }
                double t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            if (tmax < tmin || tmax < 0) return null;
            if (tmin < 0) return hitInside ? 0f : (float?)null;
            return (float)tmin;
        }

        internal static IEnumerable<T> All<T>() where T : Component =>
            Engine.objects.ToList().Where(g => !g.destroyed && !g.isPrefab && g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (var c in All<Collider>().Where(c => c.Live && InMask(c, layerMask)))
            {
                float? t = Entry(c.bounds, origin, d, 3, false);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    hitInfo = new RaycastHit { collider = c, point = origin + d * t.Value, distance = t.Value };
                }
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        internal static bool Overlap(Bounds a, Bounds b, int dims)
        {
            for (int i = 0; i < dims; i++) if (a.max[i] < b.min[i] || b.max[i] < a.min[i]) return false;
            return true;
        }

        /// <summary>Sends the trigger messages for the pairs that began or ended overlapping.</summary>
        internal static void DetectTriggers()
        {
            var now = new HashSet<(Component, Component)>();
            var c3 = All<Collider>().Where(c => c.Live).ToList();
            var c2 = All<Collider2D>().Where(c => c.Live).ToList();
            // A pair gets messages whether or not either collider is a trigger or has a rigidbody;
            // Unity sends trigger messages only when one collider is a trigger and one has a
            // rigidbody.
            for (int i = 0; i < c3.Count; i++)
                for (int j = i + 1; j < c3.Count; j++)
                    if (c3[i].gameObject != c3[j].gameObject && Overlap(c3[i].bounds, c3[j].bounds, 3)) now.Add((c3[i], c3[j]));
            for (int i = 0; i < c2.Count; i++)
                for (int j = i + 1; j < c2.Count; j++)
                    if (c2[i].gameObject != c2[j].gameObject && Overlap(c2[i].bounds, c2[j].bounds, 2)) now.Add((c2[i], c2[j]));
            foreach (var pair in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))).ToList())
                Send(pair, "Enter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
                if (!pair.Item1.destroyed && !pair.Item2.destroyed && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Send(pair, "Exit");
            touching.Clear();
            touching.UnionWith(now);
        }

        static void Send((Component a, Component b) pair, string phase)
        {
            string msg = "OnTrigger" + phase + (pair.a is Collider2D ? "2D" : "");
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                foreach (var mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (mb.enabledFlag && !mb.destroyed && self.gameObject.activeInHierarchy) Engine.SendMessageTo(mb, msg, other);
        }
    }

    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1;
        public float mass { get; set; } = 1;
        public bool freezeRotation { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool simulated { get; set; } = true;
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public const int DefaultRaycastLayers = ~4;

        internal static void Simulate(float dt)
        {
            foreach (var rb in Physics.All<Rigidbody2D>().ToList())
            {
                if (!rb.simulated || rb.bodyType != RigidbodyType2D.Dynamic) continue;
                rb.velocity += gravity * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                var box = rb.GetComponent<Collider2D>();
                // Only a falling body is stopped, and only by lifting it onto the first solid box
                // it overlaps; Unity's solver also blocks sideways and upward motion.
                if (box == null || box.isTrigger || rb.velocity.y >= 0) continue;
                var ground = Physics.All<Collider2D>().FirstOrDefault(c => c != box && c.Live && !c.isTrigger && Physics.Overlap(c.bounds, box.bounds, 2));
                if (ground == null) continue;
                rb.transform.position += Vector3.up * (ground.bounds.max.y - box.bounds.min.y);
                rb.velocity = Vector2.zero;
            }
        }

        /// <summary>A 2D ray that starts inside a box hits it at distance 0, as Unity's does by default.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hit = default(RaycastHit2D);
            Vector2 d = direction.normalized;
            float best = distance;
            foreach (var c in Physics.All<Collider2D>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
                bool miss = false;
                for (int i = 0; i < 2 && !miss; i++)
                {
                    float o = i == 0 ? origin.x : origin.y, di = i == 0 ? d.x : d.y, lo = b.min[i], hi = b.max[i];
                    if (Math.Abs(di) < 1e-9) { miss = o < lo || o > hi; continue; }
                    double t1 = (lo - o) / di, t2 = (hi - o) / di;
                    tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
                }
                if (miss || tmax < tmin || tmax < 0) continue;
                float t = (float)Math.Max(0, tmin);
                if (t <= best) { best = t; hit = new RaycastHit2D { collider = c, point = origin + d * t, distance = t }; }
            }
            return hit;
        }
    }
}
