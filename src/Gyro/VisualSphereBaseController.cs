using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Moves a view with its target each frame, after the target has been updated, rolling the
    /// body with the target's angular velocity.
    /// </summary>
    public class VisualSphereBaseController : MonoBehaviour
    {
        protected VisualSphereView view;
        protected GyroTarget gyroTarget;

        public void SetView(VisualSphereView view)
        {
            this.view = view;
        }

        public void SetGyroTarget(GyroTarget gyroTarget)
        {
            this.gyroTarget = gyroTarget;
        }

        public void Sync()
        {
            view.transform.position = gyroTarget.position;
        }

        public void Hide()
        {
            view.gameObject.SetActive(false);
        }

        protected virtual void LateUpdate()
        {
            if (gyroTarget != null)
            {
                Sync();
                Vector3 spin = gyroTarget.angularVelocity;
                view.body.rotation = Quaternion.AngleAxis(spin.magnitude * Time.deltaTime * Mathf.Rad2Deg, spin) * view.body.rotation;
            }
        }
    }
}
