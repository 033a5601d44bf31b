using CaltaLia;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The camera rig: in game mode it is placed each LateUpdate at the pose of the game pose
    /// provider; theCamera, its child, carries the shake.
    /// </summary>
    public class CameraOperator : Singleton<CameraOperator>
    {
        /// <summary>
        /// still: the camera stays where it is and the player has no control (Shift+V to look at
        /// the scene).
        /// </summary>
        public enum Mode { game, still }

        public Camera theCamera;

        private Mode mode = Mode.game;
        private bool active = true;
        private float shakeTime;
        private float shakeMagnitude;
        private GameCameraPoseProvider gamePoseProvider = new GameCameraPoseProvider();

        public void Init()
        {
            ChangeMode(Mode.game);
        }

        public void ChangeMode()
        {
            ChangeMode(mode == Mode.game ? Mode.still : Mode.game);
        }

        /// <summary>
        /// Back in game mode the camera snaps behind the target again.
        /// </summary>
        public void ChangeMode(Mode mode)
        {
            this.mode = mode;
            gamePoseProvider.Reset();
        }

        public bool RestrictPlayerControl()
        {
            return mode != Mode.game;
        }

        public void SetActive(bool active)
        {
            this.active = active;
        }

        /// <summary>
        /// A shake lasts at least one frame, however short.
        /// </summary>
        public void Shake(float duration, float magnitude)
        {
            shakeTime = duration;
            shakeMagnitude = magnitude;
        }

        public void Reset(OrientedPoint point)
        {
            Place(gamePoseProvider.Reset(point));
        }

        public GameCameraPoseProvider GetGameCameraPoseProvider()
        {
            return gamePoseProvider;
        }

        void LateUpdate()
        {
            if (active && mode == Mode.game && gamePoseProvider.gyroTarget != null)
            {
                Place(gamePoseProvider.GetPose());
            }

            Vector3 offset = Vector3.zero;
            if (shakeTime > 0f)
            {
                offset = Random.insideUnitSphere * shakeMagnitude;
                shakeTime -= Time.deltaTime;
            }
            theCamera.transform.localPosition = offset;
        }

        void Place(OrientedPoint pose)
        {
            transform.position = pose.position;
            transform.rotation = pose.rotation;
        }
    }
}
