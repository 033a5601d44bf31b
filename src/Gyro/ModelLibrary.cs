/*
 * Enums for visual sphere mode, sphere properties and mission types.
 */
using UnityEngine;

namespace Gyro
{
    public enum VisualSphereMode { GAME, GARAGE };

    /// <summary>
    /// topSpeed starts at 1, so the default value 0 matches no named member.
    /// </summary>
    public enum GyroSphereProps { topSpeed = 1, handling, energy };

    public enum MissionTypes
    {
        watchRecording = -2,
        unknown = -1,
        NoMission = 0,
        FinishLevel = 1,
        CollectKey = 2,
        CollectCoins = 3,
        CollectEnergy = 4,
        PVP = 5,
        PVPChallenge = 6,
        Finish = 7,
        Record = 8,
        Star = 9
    }
}
