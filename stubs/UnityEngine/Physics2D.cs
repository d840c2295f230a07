// A stand-in for the Unity engine (not Unity itself): 2D colliders, bodies, joints and simple
// queries. Nothing is simulated beyond velocity moving a body; the host delivers contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Colliders get their world centre and bounds from the transform's position, rotated offset
    /// and lossy scale. OverlapCircleAll, Raycast and LinecastNonAlloc go through Colliders and
    /// Cast, which scan the enabled colliders on active objects within the layer mask. A
    /// Rigidbody2D moves only when the host calls Integrate, and the host sets contacts and joint
    /// limits.
    /// </summary>
    public enum ForceMode2D { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public enum JointLimitState2D { Inactive, LowerLimit, UpperLimit, EqualLimits }

    public class PhysicsMaterial2D : Object { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }

        internal virtual Vector2 LocalSize { get { return new Vector2(1, 1); } }

        internal Vector2 Center
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return (Vector2)transform.position + (Vector2)(transform.rotation * new Vector3(offset.x * s.x, offset.y * s.y, 0));
            }
        }

        /// <summary>
        /// Bounds are axis-aligned from size times lossy scale and ignore rotation, unlike Unity,
        /// which encloses the rotated shape.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector2 size = LocalSize;
                return new Bounds((Vector3)Center + new Vector3(0, 0, transform.position.z), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }

        // Distance from the point to the shape (0 inside).
        internal virtual float DistanceTo(Vector2 p)
        {
            Bounds b = bounds;
            float dx = Math.Max(Math.Max(b.min.x - p.x, 0), p.x - b.max.x);
            float dy = Math.Max(Math.Max(b.min.y - p.y, 0), p.y - b.max.y);
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);
        internal override Vector2 LocalSize { get { return size; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Vector2 LocalSize { get { return new Vector2(radius * 2, radius * 2); } }

        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }

        internal override float DistanceTo(Vector2 p) { return Math.Max(0, Vector2.Distance(p, Center) - WorldRadius); }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        /// <summary>
        /// The extent is twice the largest absolute coordinate, so an off-centre polygon gets
        /// bounds centred on its offset, unlike Unity, which bounds the actual points.
        /// </summary>
        internal override Vector2 LocalSize { get { return Extent(points); } }

        internal static Vector2 Extent(Vector2[] pts)
        {
            if (pts == null || pts.Length == 0) return Vector2.zero;
            return new Vector2(pts.Max(p => Math.Abs(p.x)) * 2, pts.Max(p => Math.Abs(p.y)) * 2);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        internal override Vector2 LocalSize { get { return PolygonCollider2D.Extent(points); } }
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider, Vector2 relativeVelocity) { this.collider = collider; this.relativeVelocity = relativeVelocity; }
        public Collider2D collider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Vector2 relativeVelocity { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        internal float distance { get; set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1;
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public bool freezeRotation { get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; } set { constraints = value ? constraints | RigidbodyConstraints2D.FreezeRotation : constraints & ~RigidbodyConstraints2D.FreezeRotation; } }
        public bool fixedAngle { get { return freezeRotation; } set { freezeRotation = value; } }
        public Vector2 position { get { return transform.position; } }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        public void AddTorque(float torque) { AddTorque(torque, ForceMode2D.Force); }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            if (isKinematic) return;
            // Torque is divided by mass, unlike Unity, which divides by the body's rotational
            // inertia.
            angularVelocity += (mode == ForceMode2D.Impulse ? torque / mass : torque / mass * Time.fixedDeltaTime) * Mathf.Rad2Deg;
        }

        internal void Integrate(float dt)
        {
            // Only velocity is applied. gravityScale and drag are kept but never used, unlike
            // Unity, which applies gravity and drag each step, and nothing resolves collisions.
            if (isKinematic || (constraints & RigidbodyConstraints2D.FreezeAll) == RigidbodyConstraints2D.FreezeAll) return;
            Vector3 p = transform.position;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) == 0) p.x += velocity.x * dt;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) == 0) p.y += velocity.y * dt;
            transform.position = p;
            if (!freezeRotation && angularVelocity != 0) transform.Rotate(new Vector3(0, 0, angularVelocity * dt), Space.World);
        }
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public struct JointTranslationLimits2D
    {
        public float min { get; set; }
        public float max { get; set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 connectedAnchor { get; set; }
    }

    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1;
    }

    public class SpringJoint2D : AnchoredJoint2D
    {
        public float distance { get; set; } = 1;
        public float frequency { get; set; } = 1;
    }

    public class HingeJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor { get; set; }
        public bool useMotor { get; set; }
        public bool useLimits { get; set; }
        /// <summary>Set by the host where the hinge has reached a limit (nothing is simulated).</summary>
        public JointLimitState2D limitState { get; set; }
    }

    public class SliderJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor { get; set; }
        public bool useMotor { get; set; }
        public bool useLimits { get; set; }
        public JointTranslationLimits2D limits { get; set; }
        /// <summary>Set by the host where the slider has reached a limit (nothing is simulated).</summary>
        public JointLimitState2D limitState { get; set; }
    }

    public static class Physics2D
    {
        internal static void Reset() { LayerMask.names.RemoveRange(6, LayerMask.names.Count - 6); }

        /// <summary>Host: names a layer for LayerMask.NameToLayer; returns its index.</summary>
        public static int AddLayer(string name)
        {
            int i = LayerMask.names.IndexOf(name);
            if (i >= 0) return i;
            LayerMask.names.Add(name);
            return LayerMask.names.Count - 1;
        }

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                    if (c is Collider2D col && col.enabled) yield return col;
            }
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, -1); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(c => c.DistanceTo(point) <= radius).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, -1); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, -1); }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = Cast(origin, direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results) { return LinecastNonAlloc(start, end, results, -1); }

        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask)
        {
            var hits = Cast(start, end - start, (end - start).magnitude, layerMask);
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        // Hits along the ray, nearest first; a zero direction or distance is a point test.
        static List<RaycastHit2D> Cast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            bool point = direction.sqrMagnitude < 1e-12f || distance <= 0;
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (point)
                {
                    if (c.DistanceTo(origin) <= 0) hits.Add(new RaycastHit2D { collider = c, point = origin });
                    continue;
                }
                // Circles are hit exactly, but every other collider, polygons and edges included,
                // is tested as its axis-aligned bounds, unlike Unity, which hits the actual shape.
                float? t = c is CircleCollider2D circle ? RayCircle(origin, dir, circle.Center, circle.WorldRadius) : RayBox(origin, dir, c.bounds);
                if (t.HasValue && t.Value <= distance) hits.Add(new RaycastHit2D { collider = c, point = origin + dir * t.Value, distance = t.Value });
            }
            return hits.OrderBy(h => h.distance).ToList();
        }

        static float? RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            Vector2 m = o - c;
            float b = Vector2.Dot(m, d), q = m.sqrMagnitude - r * r;
            if (q <= 0) return 0;
            float disc = b * b - q;
            if (b > 0 || disc < 0) return null;
            return -b - (float)Math.Sqrt(disc);
        }

        static float? RayBox(Vector2 o, Vector2 d, Bounds b)
        {
            float tmin = 0, tmax = float.PositiveInfinity;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y;
                float lo = i == 0 ? b.min.x : b.min.y, hi = i == 0 ? b.max.x : b.max.y;
                if (Math.Abs(di) < 1e-9f) { if (oi < lo || oi > hi) return null; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return null;
            }
            return tmin;
        }
    }
}
