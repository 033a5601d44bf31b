// Stand-in for the engine's Plane (no engine is served here): points p with Dot(normal, p) + distance == 0.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Plane
    {
        public Vector3 normal;
        public float distance;

        public Plane(Vector3 inNormal, Vector3 inPoint) : this(inNormal, -Vector3.Dot(inNormal.normalized, inPoint)) { }
        public Plane(Vector3 inNormal, float d) => (normal, distance) = (inNormal.normalized, d);

        public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;

        /// <summary>False for a parallel ray (enter = 0) or a hit behind the origin (enter is then negative).</summary>
        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            if (Mathf.Approximately(along, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = -GetDistanceToPoint(ray.origin) / along;
            return enter > 0f;
        }

        public override string ToString() => FormattableString.Invariant($"(normal:{normal}, distance:{distance:F2})");
    }
}
