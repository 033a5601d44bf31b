using System;

namespace Gyro
{
    /// <summary>
    /// A sphere in a slot; topSpeed and handling run from 0 to 1 across GameConfig's ranges.
    /// </summary>
    [Serializable]
    public class GyroSphereData
    {
        public GyroSphereModels model;
        public int slotIndex;
        public float topSpeed;
        public float handling;
    }
}
