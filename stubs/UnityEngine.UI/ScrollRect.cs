// Stand-in for the engine's UI ScrollRect (no engine is served here): the content's position as a
// normalized position over the scrollable size, and inertia from a settable velocity.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public float decelerationRate = 0.135f;
        public Vector2 velocity;

        private RectTransform View => viewport != null ? viewport : (RectTransform)transform;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalized(0), GetNormalized(1)); }
            set
            {
                SetNormalized(0, value.x);
                SetNormalized(1, value.y);
            }
        }

        public float horizontalNormalizedPosition => GetNormalized(0);

        public void StopMovement() => velocity = Vector2.zero;

        /// <summary>
        /// How much of the content is hidden along the axis; offset is how far the content's low
        /// edge lies before the view's.
        /// </summary>
        private float Hidden(int axis, out float offset)
        {
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            Vector3 min = View.InverseTransformPoint(corners[0]), max = View.InverseTransformPoint(corners[2]);
            Rect view = View.rect;
            Vector3 viewMin = view.min, viewSize = view.size;
            offset = viewMin[axis] - min[axis];
            return max[axis] - min[axis] - viewSize[axis];
        }

        private float GetNormalized(int axis)
        {
            float hidden = Hidden(axis, out float offset);
            return hidden <= 0f ? (offset > 0f ? 1f : 0f) : offset / hidden;
        }

        private void SetNormalized(int axis, float value)
        {
            Vector3 move = Vector3.zero;
            move[axis] = Hidden(axis, out float offset) * -value + offset;
            content.anchoredPosition += (Vector2)move;
        }

        /// <summary>
        /// Inertia: the content moves by the velocity, which decays until it is below 1.
        /// </summary>
        private void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (velocity != Vector2.zero)
            {
                content.anchoredPosition += new Vector2(horizontal ? velocity.x : 0f, vertical ? velocity.y : 0f) * dt;
                velocity *= Mathf.Pow(decelerationRate, dt);
                if (velocity.magnitude < 1f)
                {
                    velocity = Vector2.zero;
                }
            }
        }
    }
}
