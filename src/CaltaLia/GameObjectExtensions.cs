/*
 * Extension helpers for GameObjects: a layer-mask test that defers to Utils, a layer change that
 * spreads down the whole hierarchy, a child component lookup that can leave out the caller's own
 * components, and a get-or-add lookup.
 */
using System.Linq;
using UnityEngine;

namespace CaltaLia
{
    public static class GameObjectExtensions
    {
        public static bool IsInLayerMask_(this GameObject gameObject, LayerMask mask)
        {
            return Utils.IsInLayerMask(gameObject.layer, mask);
        }

        public static void ChangeLayerInChildren_(this GameObject gameObject, int newLayer)
        {
            gameObject.layer = newLayer;
            foreach (Transform child in gameObject.transform)
            {
                // Enumerating a Transform yields its direct children, so the recursion reaches
                // every descendant at every depth.
                child.gameObject.ChangeLayerInChildren_(newLayer);
            }
        }

        public static T[] GetComponentsInChildren_<T>(this GameObject gameObject, bool includeInactive, bool skipSelf = false) where T : Component
        {
            T[] components = gameObject.GetComponentsInChildren<T>(includeInactive);
            // Instance IDs are compared per component, so skipSelf drops every T on this
            // GameObject itself while those on children stay.
            return skipSelf ? components.Where(comp => comp.gameObject.GetInstanceID() != gameObject.GetInstanceID()).ToArray() : components;
        }

        public static T GetOrAddComponent_<T>(this GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            component = component == null ? gameObject.AddComponent<T>() : component;
            return component;
        }
    }
}
