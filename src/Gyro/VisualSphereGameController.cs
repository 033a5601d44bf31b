using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The in-game controller: follows the target until the finish animation takes the view into
    /// the finish point.
    /// </summary>
    public class VisualSphereGameController : VisualSphereBaseController
    {
        public float finishDuration = 1f;

        private bool finishing;
        private float finishTime;
        private Vector3 finishFrom;
        private Vector3 finishTo;

        public void StopAnimations()
        {
            finishing = false;
        }

        public void StartFinishAnimation(OrientedPoint finishPoint)
        {
            finishing = true;
            finishTime = 0f;
            finishFrom = view.transform.position;
            finishTo = finishPoint.position;
        }

        protected override void LateUpdate()
        {
            if (!finishing)
            {
                base.LateUpdate();
                return;
            }
            // Eases out: fast at first, settling into the point.
            finishTime += Time.deltaTime;
            float t = 1f - Mathf.Clamp01(finishTime / finishDuration);
            view.transform.position = Vector3.Lerp(finishFrom, finishTo, 1f - t * t);
        }
    }
}
