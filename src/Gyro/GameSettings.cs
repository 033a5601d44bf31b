using System;
using Game.Progression;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The settings file Settings/GameSettings: the levels, the arenas with the stars that open
    /// them, and the spheres in slot order.
    /// </summary>
    [Serializable]
    public class GameSettings
    {
        public LevelDefinition[] levels;
        public ArenaDefinition[] arenas;
        public SphereProgression[] spheres;

        public static GameSettings Load()
        {
            return JsonUtility.FromJson<GameSettings>(JsonSettingsManager.Load("GameSettings"));
        }
    }

    [Serializable]
    public class ArenaDefinition
    {
        public int environment;
        public int starsNeeded;
    }
}
