// Stand-in for the Unity engine's physics (UnityEngine: Rigidbody, Collider, BoxCollider,
// SphereCollider, Physics, RaycastHit, ForceMode). Plain: gravity and forces move rigidbodies each
// fixed step, a trigger box or sphere reports OnTriggerEnter when it starts overlapping a rigidbody's
// collider or another overlaps it, with no bounce; ray and box queries by layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has VelocityChange, which this enum lacks.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        internal Vector3 acceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += force / mass; break;
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
            }
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
        internal bool Live { get { return enabled && !IsDestroyed && gameObject.activeInHierarchy && !gameObject.asset; } }
        internal abstract bool OverlapsBox(Vector3 center, Vector3 halfExtents, Quaternion rotation);
        internal abstract bool Overlaps(Collider other);
        internal abstract bool Raycast(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal Vector3 HalfExtents { get { return Vector3.Scale(size, transform.lossyScale) / 2f; } }

        internal override bool OverlapsBox(Vector3 c, Vector3 half, Quaternion rotation)
        {
            // Plain: both boxes are compared by their world-axis bounds.
            Vector3 a = Extents(HalfExtents, transform.rotation), b = Extents(half, rotation), d = WorldCenter - c;
            // Because of these world-axis bounds, rotated boxes can report an overlap where
            // Unity's exact oriented-box test finds a gap.
            return Math.Abs(d.x) <= a.x + b.x && Math.Abs(d.y) <= a.y + b.y && Math.Abs(d.z) <= a.z + b.z;
        }

        private static Vector3 Extents(Vector3 half, Quaternion rotation)
        {
            Vector3 x = rotation * new Vector3(half.x, 0, 0), y = rotation * new Vector3(0, half.y, 0), z = rotation * new Vector3(0, 0, half.z);
            return new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y),
                Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
        }

        internal override bool Overlaps(Collider other)
        {
            var sphere = other as SphereCollider;
            return sphere != null ? sphere.Overlaps(this) : other.OverlapsBox(WorldCenter, HalfExtents, transform.rotation);
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            var inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - WorldCenter), d = inverse * ray.direction, h = HalfExtents;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0;
            for (var axis = 0; axis < 3; axis++)
            {
                float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z, da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
                float ha = axis == 0 ? h.x : axis == 1 ? h.y : h.z;
                if (Math.Abs(da) < 1e-8f)
                {
                    if (Math.Abs(oa) > ha) return false;
                    continue;
                }
                float t1 = (-ha - oa) / da, t2 = (ha - oa) / da;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || far < 0) return false;
            // A ray starting inside the box hits it at distance 0 here, while Unity's raycast does
            // not detect a collider its origin is inside.
            distance = Math.Max(near, 0);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        internal override bool OverlapsBox(Vector3 c, Vector3 half, Quaternion rotation)
        {
            var local = Quaternion.Inverse(rotation) * (WorldCenter - c);
            var closest = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
            return Vector3.Distance(local, closest) <= WorldRadius;
        }

        internal override bool Overlaps(Collider other)
        {
            var sphere = other as SphereCollider;
            if (sphere != null) return Vector3.Distance(WorldCenter, sphere.WorldCenter) <= WorldRadius + sphere.WorldRadius;
            var box = (BoxCollider)other;
            return OverlapsBox(box.WorldCenter, box.HalfExtents, box.transform.rotation);
        }

        internal override bool Raycast(Ray ray, out float distance)
        {
            var oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - WorldRadius * WorldRadius, disc = b * b - c;
            distance = 0;
            if (disc < 0) return false;
            var root = (float)Math.Sqrt(disc);
            // From inside the sphere the exit distance is taken, so it still counts as a hit,
            // while Unity ignores a collider that contains the ray origin.
            distance = -b - root >= 0 ? -b - root : -b + root;
            return distance >= 0;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static readonly HashSet<Tuple<Collider, Collider>> contacts = new HashSet<Tuple<Collider, Collider>>();

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Engine.objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
                .SelectMany(o => o.GetComponents<Collider>()).Where(c => c.Live).ToList();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var collider in Colliders(layerMask))
            {
                float distance;
                if (collider.Raycast(ray, out distance) && distance <= maxDistance && distance < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
        {
            return Colliders(layerMask).Any(c => c.OverlapsBox(center, halfExtents, orientation));
        }

        /// <summary>One fixed step: moves the free rigidbodies, then sends the contact messages.</summary>
        internal static void Simulate(float dt)
        {
            var bodies = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).ToList();
            foreach (var body in bodies)
            {
                if (!body.isKinematic)
                {
                    body.velocity += (body.acceleration + (body.useGravity ? gravity : Vector3.zero)) * dt;
                    body.transform.position += body.velocity * dt;
                }
                body.acceleration = Vector3.zero;
            }
            var all = Colliders(~0);
            var now = new HashSet<Tuple<Collider, Collider>>();
            foreach (var body in bodies)
            {
                foreach (var own in all.Where(c => c.attachedRigidbody == body))
                {
                    foreach (var other in all.Where(c => c.attachedRigidbody != body && own.Overlaps(c)))
                    {
                        var pair = Tuple.Create(own, other);
                        if (now.Contains(Tuple.Create(other, own))) continue;
                        now.Add(pair);
                        if (!contacts.Contains(pair) && !contacts.Contains(Tuple.Create(other, own))) Touch(own, other);
                    }
                }
            }
            // Only entry is reported: pairs that stay overlapping or separate send nothing, unlike
            // Unity's OnTriggerStay and OnTriggerExit.
            contacts.Clear();
            contacts.UnionWith(now);
        }

        private static void Touch(Collider a, Collider b)
        {
            // Two non-trigger colliders neither stop each other nor get any message here, while
            // Unity resolves the contact and sends OnCollisionEnter.
            if (!a.isTrigger && !b.isTrigger) return;
            Message(a, "OnTriggerEnter", b);
            Message(b, "OnTriggerEnter", a);
        }

        private static void Message(Collider to, string method, object arg)
        {
            foreach (var mb in to.gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb.isOn && !mb.IsDestroyed) Engine.Call(mb, method, arg);
            }
        }
    }
}
