using UnityEngine;

namespace CaltaLia
{
    public static class GeometryUtils
    {
        /// <summary>
        /// Distance to the infinite line through the ray, so points behind the origin are measured
        /// too: cross-product area divided by segment length.
        /// </summary>
        public static float GetDistanceToRay(Vector3 X0, Ray ray)
        {
            Vector3 X1 = ray.origin;
            Vector3 X2 = ray.origin + ray.direction;
            return Vector3.Cross(X0 - X1, X0 - X2).magnitude / (X1 - X2).magnitude;
        }

        /// <summary>
        /// The formula assumes a unit-length direction, which Unity's Ray keeps normalized. t and q
        /// are written only on a hit.
        /// </summary>
        public static bool IntersectRaySphere(Ray ray, Vector3 sphereOrigin, float sphereRadius, ref float t, ref Vector3 q)
        {
            Vector3 m = ray.origin - sphereOrigin;
            float b = Vector3.Dot(m, ray.direction);
            float c = Vector3.Dot(m, m) - sphereRadius * sphereRadius;

            // Exit if r's origin outside s (c > 0) and r pointing away from s (b > 0)
            if (c > 0.0f && b > 0.0f)
            {
                return false;
            }

            float discr = b * b - c;

            // A negative discriminant corresponds to ray missing sphere
            if (discr < 0.0f)
            {
                return false;
            }

            // Ray now found to intersect sphere, compute smallest t value of intersection
            t = -b - Mathf.Sqrt(discr);

            // If t is negative, ray started inside sphere so clamp t to zero
            if (t < 0.0f)
            {
                t = 0.0f;
            }
            q = ray.origin + t * ray.direction;

            return true;
        }

        public static Vector3 WorldPositionForRectTransform(RectTransform rt, Camera cam, float distanceFromCamera)
        {
            Ray ray = new Ray(cam.transform.position, rt.position - cam.transform.position);
            Plane plane = new Plane(cam.transform.forward, cam.transform.TransformPoint(Vector3.forward * distanceFromCamera));
            float distance;
            plane.Raycast(ray, out distance);
            return ray.GetPoint(distance);
        }
    }
}
