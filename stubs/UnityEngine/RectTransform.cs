// Stand-in for the engine's RectTransform (no engine is served here): a rectangle placed by
// anchors, pivot, size delta and anchored position inside the parent's rectangle.

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        private Vector2 ParentSize => parentTransform is RectTransform p ? p.rect.size : Vector2.zero;

        public Rect rect
        {
            get
            {
                Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize);
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>
        /// Where the pivot sits in the parent when anchoredPosition is zero.
        /// </summary>
        private Vector2 AnchorReference
        {
            get
            {
                if (!(parentTransform is RectTransform p))
                {
                    return Vector2.zero;
                }
                Rect parentRect = p.rect;
                Vector2 anchor = anchorMin + Vector2.Scale(anchorMax - anchorMin, pivot);
                return parentRect.min + Vector2.Scale(anchor, parentRect.size);
            }
        }

        /// <summary>
        /// Only localPosition is stored here, so changing anchors, pivot or the parent's rect keeps
        /// the object in place and shifts anchoredPosition; Unity keeps anchoredPosition instead
        /// and moves the object.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return (Vector2)localPosition - AnchorReference; }
            set
            {
                Vector2 reference = AnchorReference;
                localPosition = new Vector3(reference.x + value.x, reference.y + value.y, localPosition.z);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 span = Vector2.Scale(anchorMax - anchorMin, ParentSize);
            Vector2 delta = sizeDelta;
            if (axis == Axis.Horizontal)
            {
                delta.x = size - span.x;
            }
            else
            {
                delta.y = size - span.y;
            }
            sizeDelta = delta;
        }

        /// <summary>
        /// Bottom left, top left, top right, bottom right.
        /// </summary>
        public void GetLocalCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = new Vector3(r.xMin, r.yMin, 0f);
            corners[1] = new Vector3(r.xMin, r.yMax, 0f);
            corners[2] = new Vector3(r.xMax, r.yMax, 0f);
            corners[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] corners)
        {
            GetLocalCorners(corners);
            for (int i = 0; i < 4; i++)
            {
                corners[i] = TransformPoint(corners[i]);
            }
        }

        internal static RectTransform Replace(Transform transform)
        {
            var rectTransform = new RectTransform();
            rectTransform.owner = transform.gameObject;
            transform.CopyTo(rectTransform);
            transform.gameObject.components[0] = rectTransform;
            transform.destroyed = true;
            return rectTransform;
        }
    }
}
