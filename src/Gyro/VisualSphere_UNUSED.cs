/*
 * Keeps a visual ball on gyroTarget. Update copies its position, and UpdateGiro (run each
 * FixedUpdate or through Sync) turns the ball toward a horizontal direction built from the
 * target's spin or heading and flipped by headingDirection, while spinning rotationParent by the
 * spin speed.
 */
using UnityEngine;

namespace Gyro
{
    public class VisualSphere_UNUSED : MonoBehaviour
    {
        private static GameObject parentObject = null;

        public GyroTarget gyroTarget;
        public GameObject rotationParent;

        public GameObject dummyBall;
        public Vector3 lookVelocity = Vector3.forward;

        private Vector3 debugGroundUp = Vector3.up;

        public void Show() {
            this.gameObject.SetActive(true);
        }

        public void Hide() {
            this.gameObject.SetActive(false);
        }

        public void Sync() {
            UpdateGiro();
            GetComponent<Transform>().rotation = Quaternion.LookRotation(lookVelocity.normalized);
        }

		void Update()
		{
            if (gyroTarget) {
                transform.position = gyroTarget.position;
            }
        }

		void FixedUpdate()
		{
            UpdateGiro();
        }

		public void UpdateGiro() {
	        if (gyroTarget) {
                Vector3 relativeVel = gyroTarget.relativeVelocity;
                float relativeMagnitude = gyroTarget.relativeVelocityMagnitude;
                Vector3 angularVel = gyroTarget.angularVelocity;

                // 0 for a horizontal heading and 90 for a heading pointing straight up.
                float latitude = 90.0f - Vector3.Angle(Vector3.up, gyroTarget.heading);

                if (angularVel != Vector3.zero) {
                    lookVelocity = angularVel;
                }

                if (relativeMagnitude < 0.001f) {
                    // When nearly still, this uses a horizontal vector perpendicular to heading
                    // instead of the spin axis.
                    lookVelocity = Vector3.Cross(gyroTarget.heading, Vector3.down);
                } 
                
                lookVelocity.y = 0f;
                lookVelocity = lookVelocity * gyroTarget.headingDirection;

                if (lookVelocity != Vector3.zero) {
                    // The blend factor is the squared relative speed, capped at 0.25. Within 1
                    // degree of level its floor is also 0.25. Example: at speed 0.3 the factor is
                    // 0.09 on a slope but 0.25 on level ground.
                    float accumulator = 0.25f;
                    accumulator = relativeVel.sqrMagnitude;
                    float minToCheckLatitude = 0.25f;
                    if (Mathf.Abs(latitude) > 1.0f) {
                        minToCheckLatitude = 0f;
                    }
                    accumulator = Mathf.Clamp(accumulator, minToCheckLatitude, 0.25f);
                    // While debugGroundUp stays up, the first LookRotation faces forward with up,
                    // which is the identity rotation.
                    this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Quaternion.LookRotation(Vector3.Cross(debugGroundUp, -Vector3.right), debugGroundUp) * Quaternion.LookRotation(lookVelocity.normalized), accumulator );
                }
                
                Vector3 RPMVisual = angularVel;
                RPMVisual.y = 0;

                // Each call rotates rotationParent about its local z by the horizontal spin
                // magnitude, taken as degrees.
                Vector3 rotationVector = Vector3.forward * RPMVisual.magnitude * 1f;
                rotationParent.transform.rotation = rotationParent.transform.rotation * Quaternion.Euler(rotationVector);
            }
        }
    }
}
