using CaltaLia;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Follows gyroTarget from behind along its heading, looking down at CAMERA_ANGLE_VERTICAL,
    /// further away the faster it goes; each pose eases the props towards the wanted ones by
    /// lerpFactors.
    /// </summary>
    public class GameCameraPoseProvider : ICameraPoseProvider
    {
        public GyroTarget gyroTarget;
        public GameCameraLerpFactors lerpFactors = new GameCameraLerpFactors { distance = 0.05f, angleHorizontal = 0.1f, angleVertical = 0.1f, verticalOffset = 0.1f };

        private GameCameraProps props;
        private bool snap = true;

        public OrientedPoint GetPose()
        {
            GameCameraProps wanted = GetWantedProps(gyroTarget.position, gyroTarget.heading, gyroTarget.velocityMagnitude);
            if (snap)
            {
                props = wanted;
                snap = false;
            }
            else
            {
                props.targetPosition = wanted.targetPosition;
                props.distance = Mathf.Lerp(props.distance, wanted.distance, lerpFactors.distance);
                props.angleHorizontal = Mathf.LerpAngle(props.angleHorizontal, wanted.angleHorizontal, lerpFactors.angleHorizontal);
                props.angleVertical = Mathf.Lerp(props.angleVertical, wanted.angleVertical, lerpFactors.angleVertical);
                props.verticalOffset = Mathf.Lerp(props.verticalOffset, wanted.verticalOffset, lerpFactors.verticalOffset);
            }
            return GetPose(props);
        }

        /// <summary>
        /// The next pose snaps to the target instead of easing.
        /// </summary>
        public void Reset()
        {
            snap = true;
        }

        /// <summary>
        /// Snaps behind the point, looking along its forward, and returns that pose.
        /// </summary>
        public OrientedPoint Reset(OrientedPoint point)
        {
            props = GetWantedProps(point.position, point.forward, 0f);
            snap = false;
            return GetPose(props);
        }

        /// <summary>
        /// A heading with hardly any horizontal part (falling straight) keeps the camera's angle.
        /// </summary>
        GameCameraProps GetWantedProps(Vector3 position, Vector3 heading, float speed)
        {
            heading.y = 0f;
            return new GameCameraProps
            {
                targetPosition = position,
                distance = Mathf.Min(GameConfig.CAMERA_DISTANCE + speed * 0.1f, GameConfig.CAMERA_DISTANCE_MAX),
                angleHorizontal = heading.sqrMagnitude > 0.01f ? Mathf.Atan2(heading.x, heading.z) * Mathf.Rad2Deg : props.angleHorizontal,
                angleVertical = GameConfig.CAMERA_ANGLE_VERTICAL,
                verticalOffset = GameConfig.CAMERA_VERTICAL_OFFSET
            };
        }

        static OrientedPoint GetPose(GameCameraProps props)
        {
            Quaternion rotation = Quaternion.Euler(props.angleVertical, props.angleHorizontal, 0f);
            return new OrientedPoint(props.targetPosition + Vector3.up * props.verticalOffset - rotation * Vector3.forward * props.distance, rotation);
        }
    }
}
