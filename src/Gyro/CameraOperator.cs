using CaltaLia;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The camera rig: in game mode it is placed each LateUpdate at the pose of the game pose
    /// provider; theCamera, its child, carries the shake. It tells Gameplay when the followed
    /// sphere has been falling for longer than fallTimeLimit.
    /// </summary>
    public class CameraOperator : Singleton<CameraOperator>
    {
        /// <summary>
        /// still: the camera stays where it is and the player has no control (Shift+V to look at
        /// the scene).
        /// </summary>
        public enum Mode { game, still }

        public Camera theCamera;

        /// <summary>
        /// Seconds the followed sphere may fall before Gameplay is told it is lost.
        /// </summary>
        public float fallTimeLimit = 1.5f;

        private float fallTime;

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
            if (this.mode != mode)
            {
                Debug.Log("Camera: " + mode);
            }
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
            GyroTarget target = gamePoseProvider.gyroTarget;
            if (active && mode == Mode.game && target != null)
            {
                Place(gamePoseProvider.GetPose());
            }
            fallTime = target != null && target.stateAir == GyroTarget.StatesAir.AIR_DESCENDING ? fallTime + Time.deltaTime : 0f;
            if (fallTime > fallTimeLimit)
            {
                fallTime = 0f;
                Gameplay.Instance.SphereIsFallingForQuiteSomeTime();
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
