using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Grows the window from a start point (in its parent's space) to its own place while it fades
    /// in; without a start point it grows where it is.
    /// </summary>
    public class UISHTScaleWithAlphaFromPoint : UISHT
    {
        private Vector3? home;
        private Vector3? start;

        public void SetStartPosition(Vector2 localPoint)
        {
            start = localPoint;
        }

        protected override void Apply(float value)
        {
            base.Apply(value);
            if (home == null)
            {
                home = transform.localPosition;
            }
            transform.localScale = Vector3.one * value;
            transform.localPosition = Vector3.Lerp(start ?? home.Value, home.Value, value);
        }
    }
}
