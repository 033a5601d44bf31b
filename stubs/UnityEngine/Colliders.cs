// Stand-in for the engine's colliders and collision reports (no engine is served here): spheres and axis-aligned boxes;
// capsule and mesh colliders are there to be added but never collide.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual bool Overlaps(Vector3 center, float radius) => false;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 worldCenter => transform.TransformPoint(center);

        internal float worldRadius
        {
            get
            {
                Vector3 s = Vector3.Max(transform.lossyScale, -transform.lossyScale);
                return radius * Mathf.Max(s.x, s.y, s.z);
            }
        }

        internal override bool Overlaps(Vector3 c, float r) => (c - worldCenter).magnitude <= r + worldRadius;
    }

    /// <summary>
    /// Axis-aligned: the transform moves and scales the box, its rotation is not used.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 mid => transform.position + Vector3.Scale(center, transform.lossyScale);
        Vector3 extents => Vector3.Max(Vector3.Scale(size, transform.lossyScale), -Vector3.Scale(size, transform.lossyScale)) * 0.5f;

        internal Vector3 ClosestPoint(Vector3 p) => Vector3.Max(mid - extents, Vector3.Min(mid + extents, p));

        internal override bool Overlaps(Vector3 c, float r) => (ClosestPoint(c) - c).magnitude <= r;

        /// <summary>
        /// Normal from the box to the sphere; depth: how far the sphere must move along it. A
        /// sphere within 1 mm touches, so one resting on two boxes touches both.
        /// </summary>
        internal bool Touch(Vector3 c, float r, out Vector3 point, out Vector3 normal, out float depth)
        {
            point = ClosestPoint(c);
            Vector3 d = c - point;
            float distance = d.magnitude;
            normal = distance > 1e-5f ? d / distance : Vector3.zero;
            depth = r - distance;
            if (distance > 1e-5f)
                return distance < r + 1e-3f;
            Vector3 lo = c - mid + extents, hi = mid + extents - c;
            float best = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Vector3.zero;
                axis[i] = 1f;
                if (lo[i] < best)
                {
                    best = lo[i];
                    normal = -axis;
                }
                if (hi[i] < best)
                {
                    best = hi[i];
                    normal = axis;
                }
            }
            point = c + normal * best;
            depth = best + r;
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public struct ContactPoint(Vector3 point, Vector3 normal)
    {
        public Vector3 point { get; } = point;
        public Vector3 normal { get; } = normal;
    }

    /// <summary>
    /// relativeVelocity: the other body's velocity less this one's; the normal points at this one.
    /// </summary>
    public class Collision(Collider collider, Rigidbody rigidbody, Vector3 relativeVelocity, ContactPoint contact)
    {
        public Collider collider { get; } = collider;
        public Rigidbody rigidbody { get; } = rigidbody;
        public Vector3 relativeVelocity { get; } = relativeVelocity;
        public ContactPoint[] contacts { get; } = { contact };

        public GameObject gameObject => collider.gameObject;
    }
}
