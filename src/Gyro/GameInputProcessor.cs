using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Turns device input into what PhysicalSphere asks for: the tilt as a world direction seen
    /// from the camera, the D-pad axes and taps.
    /// </summary>
    public class GameInputProcessor : MonoBehaviour
    {
        /// <summary>
        /// A full tilt (1 g) gives an input of this length; PhysicalSphere damps inputs below 4
        /// at rest.
        /// </summary>
        public float tiltScale = 10f;

        private Vector3 gyroInput;
        private bool tap;

        void Update()
        {
            // Tilting the top of the device away rolls the sphere away from the camera, tilting
            // its right side down rolls it right.
            Vector3 tilt = Input.acceleration;
            Vector3 forward = CameraOperator.Instance.theCamera.transform.forward;
            forward.y = 0f;
            Quaternion heading = forward.sqrMagnitude > 0f ? Quaternion.LookRotation(forward) : Quaternion.identity;
            gyroInput = heading * new Vector3(tilt.x, 0f, tilt.y) * tiltScale;

            if (Input.GetMouseButtonDown(0))
            {
                tap = true;
            }
        }

        public Vector3 ConsumeGyroInput()
        {
            Vector3 input = gyroInput;
            gyroInput = Vector3.zero;
            return input;
        }

        public Vector2 GetCurrentInput()
        {
            return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
        }

        public bool ConsumeTap()
        {
            bool tapped = tap;
            tap = false;
            return tapped;
        }

        public void ResetInputs()
        {
            gyroInput = Vector3.zero;
            tap = false;
        }
    }
}
