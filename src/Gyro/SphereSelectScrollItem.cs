using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// An item of the sphere scroll view: it shrinks with its distance from the centre, and its
    /// highlight is on while it rests centred.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class SphereSelectScrollItem : MonoBehaviour
    {
        public float distanceToCenter;
        public float minScale = 0.7f;
        public float scaleDistance = 300f;
        public GameObject highlight;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        public void Update()
        {
            transform.localScale = Vector3.one * Mathf.Lerp(1f, minScale, distanceToCenter / scaleDistance);
        }

        public void OnScrollStarted()
        {
            highlight.SetActive(false);
        }

        public void OnScrollArrived()
        {
            highlight.SetActive(true);
        }
    }
}
