using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// What followers (camera, visual sphere, recorder) know of a sphere: written by PhysicalSphere
    /// or by GameRecordPlayer for a ghost.
    /// </summary>
    public class GyroTarget : MonoBehaviour
    {
        public enum StatesAir { GROUND, AIR_ASCENDING, AIR_DESCENDING }

        public Vector3 position;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 groundNormal = Vector3.up;
        public Vector3 relativeVelocity;
        public float relativeVelocityMagnitude;
        public Vector3 heading = Vector3.forward;
        public int headingDirection = 1;
        public float velocityMagnitude;
        public float velocityHorizontalSqrMagnitude;
        public float sqrDistanceFromPlayer;
        public bool isOnMovingObject;
        public bool isOnSlippery;
        public StatesAir stateAir;
    }
}
