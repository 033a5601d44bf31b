/*
 * Sets one axis of a RectTransform's anchoredPosition and keeps the other; a new Vector2 is
 * written back because the property returns a copy that cannot be edited in place.
 */
using UnityEngine;

namespace CaltaLia
{
    public static class RectTransformExtensions
    {
        public static void SetAnchoredPositionX_(this RectTransform rectTransform, float x)
        {
            rectTransform.anchoredPosition = new Vector2(x, rectTransform.anchoredPosition.y);
        }

        public static void SetAnchoredPositionY_(this RectTransform rectTransform, float y)
        {
            rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);
        }
    }
}
