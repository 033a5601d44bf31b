/*
 * Removes all children of a transform, either at the end of the frame or at once.
 */
using UnityEngine;

namespace CaltaLia
{
    public static class TransformUtils
    {
        public static void DestroyChildren(Transform transform)
        {
            // Destroy is deferred, so childCount stays the same and index i reaches each child.
            for (int i = 0; i < transform.childCount; i++)
            {
                MonoBehaviour.Destroy(transform.GetChild(i).gameObject);
            }
        }

        public static void DestroyImmediateChildren(Transform transform)
        {
            // DestroyImmediate detaches the child at once, so index 0 names the next one.
            while (transform.childCount > 0)
            {
                MonoBehaviour.DestroyImmediate(transform.GetChild(0).gameObject);
            }
        }
    }
}
