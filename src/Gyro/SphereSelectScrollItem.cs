using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// An item of the sphere scroll view: it shrinks with its distance from the centre.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class SphereSelectScrollItem : MonoBehaviour
    {
        public float distanceToCenter;
        public float minScale = 0.7f;
        public float scaleDistance = 300f;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        public void Update()
        {
            transform.localScale = Vector3.one * Mathf.Lerp(1f, minScale, distanceToCenter / scaleDistance);
        }

        /// <summary>
        /// The display tells the current item when a scroll to it starts and arrives; a plain
        /// item shows nothing more than its scale for either.
        /// </summary>
        public void OnScrollStarted()
        {
        }

        public void OnScrollArrived()
        {
        }
    }
}
