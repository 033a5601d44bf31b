/*
 * Changes a RectTransform's pivot without moving the rect on screen, by shifting localPosition by
 * the pivot change times the scaled rect size.
 */
using UnityEngine;

namespace CaltaLia
{
    public static class RectTransformUtils
    {
        public static void SetPivot(RectTransform rectTransform, Vector2 newPivot)
        {
            Vector2 size = rectTransform.rect.size;
            Vector2 deltaPivot = rectTransform.pivot - newPivot;
            Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x * rectTransform.localScale.x, deltaPivot.y * size.y * rectTransform.localScale.y);
            rectTransform.pivot = newPivot;
            // Example: with size 100×50, scale 1 and a pivot change from (0.5,0.5) to (0,0),
            // deltaPosition is (50,25), so localPosition moves by (-50,-25).
            rectTransform.localPosition -= deltaPosition;
        }
    }
}
