/*
 * Single-axis setters for a Transform's world and local position, Euler angles and local scale,
 * plus a reset and point conversions that ignore scale. Each setter reads the current vector,
 * replaces one component and writes the whole vector back, because Vector3 properties return
 * copies.
 */
using UnityEngine;

namespace CaltaLia
{
    public static class TransformExtensions
    {
        public static void Reset_(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            // Resets the transform only relative to its parent; its world placement still follows
            // the parent's transform.
            transform.localScale = new Vector3(1f, 1f, 1f);
        }

        public static Vector3 TransformPointUnscaled_(this Transform transform, Vector3 position)
        {
            // The matrix is built from the world position and rotation with unit scale, so a local
            // offset of (1,0,0) lands exactly one world unit along the transform's rotated x axis,
            // whatever its scale.
            Matrix4x4 localToWorldMatrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
            return localToWorldMatrix.MultiplyPoint3x4(position);
        }

        public static Vector3 InverseTransformPointUnscaled_(this Transform transform, Vector3 position)
        {
            Matrix4x4 localToWorldMatrix = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
            // Inverting the same unit-scale matrix maps a world point back into rotated,
            // translated local space without dividing by scale, undoing TransformPointUnscaled_.
            Matrix4x4 worldToLocalMatrix = localToWorldMatrix.inverse;
            return worldToLocalMatrix.MultiplyPoint3x4(position);
        }

        public static void SetPositionX_(this Transform transform, float x)
        {
            // The world setters keep the other two world axes; children move along with the
            // transform.
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }

        public static void SetPositionY_(this Transform transform, float y)
        {
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
        }

        public static void SetPositionZ_(this Transform transform, float z)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, z);
        }

        public static void SetLocalPositionX_(this Transform transform, float x)
        {
            // The local setters work relative to the parent, so under a rotated parent one local
            // axis change can move all three world coordinates.
            transform.localPosition = new Vector3(x, transform.localPosition.y, transform.localPosition.z);
        }

        public static void SetLocalPositionY_(this Transform transform, float y)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
        }

        public static void SetLocalPositionZ_(this Transform transform, float z)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
        }

        public static void SetEulerAnglesX_(this Transform transform, float x)
        {
            // The kept y and z are the values Unity derives from the current rotation, which may
            // differ from the angles set earlier.
            transform.eulerAngles = new Vector3(x, transform.eulerAngles.y, transform.eulerAngles.z);
        }

        public static void SetEulerAnglesY_(this Transform transform, float y)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, y, transform.eulerAngles.z);
        }

        public static void SetEulerAnglesZ_(this Transform transform, float z)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, z);
        }

        public static void SetLocalEulerAnglesX_(this Transform transform, float x)
        {
            // As with the world angles, the kept components are derived from the current local
            // rotation.
            transform.localEulerAngles = new Vector3(x, transform.localEulerAngles.y, transform.localEulerAngles.z);
        }

        public static void SetLocalEulerAnglesY_(this Transform transform, float y)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, y, transform.localEulerAngles.z);
        }

        public static void SetLocalEulerAnglesZ_(this Transform transform, float z)
        {
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, z);
        }

        /// <summary>
        /// Only local scale gets setters, as a Transform's world scale (lossyScale) is read-only.
        /// </summary>
        public static void SetLocalScaleX_(this Transform transform, float x)
        {
            transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
        }

        public static void SetLocalScaleY_(this Transform transform, float y)
        {
            transform.localScale = new Vector3(transform.localScale.x, y, transform.localScale.z);
        }

        public static void SetLocalScaleZ_(this Transform transform, float z)
        {
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, z);
        }
    }
}
