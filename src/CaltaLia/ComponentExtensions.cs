/*
 * Returns the component of type T found on a component's GameObject, adding a new one there first
 * when GetComponent finds none.
 */
using UnityEngine;

namespace CaltaLia
{
    public static class ComponentExtensions
    {
        public static T GetOrAddComponent_<T>(this Component child) where T : Component
        {
            T result = child.GetComponent<T>();
            if (result == null)
            {
                result = child.gameObject.AddComponent<T>();
            }
            return result;
        }
    }
}
