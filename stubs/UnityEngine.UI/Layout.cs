// Stand-in for the engine's UI layout (no engine is served here): a horizontal group lays its
// active children left to right by width and takes their total width.
using System.Linq;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;

        private void LateUpdate() => Layout();

        internal void Layout()
        {
            var rect = (RectTransform)transform;
            var children = rect.children.OfType<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, children.Sum(c => c.rect.width) + spacing * Mathf.Max(0, children.Count - 1));
            float x = rect.rect.xMin;
            foreach (RectTransform child in children)
            {
                float width = child.rect.width;
                child.localPosition = new Vector3(x + child.pivot.x * width, child.localPosition.y, child.localPosition.z);
                x += width + spacing;
            }
        }
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Inner groups first, so outer ones see their sizes.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (HorizontalLayoutGroup group in Enumerable.Reverse(layoutRoot.GetComponentsInChildren<HorizontalLayoutGroup>()))
            {
                group.Layout();
            }
        }
    }
}
