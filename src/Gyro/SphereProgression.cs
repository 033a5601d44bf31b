using System;
using Gyro;

namespace Game.Progression
{
    /// <summary>
    /// A sphere of the progression, in slot order: what it is and the level that unlocks it.
    /// </summary>
    [Serializable]
    public class SphereProgression
    {
        public GyroSphereModels model;
        public float topSpeed;
        public float handling;
        public int unlockLevel;
    }
}
