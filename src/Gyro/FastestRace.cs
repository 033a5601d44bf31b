using System;

namespace Gyro
{
    /// <summary>
    /// The fastest finished race of a level version on this device, with its encoded record.
    /// </summary>
    [Serializable]
    public class FastestRace
    {
        public int levelID;
        public int levelVersion;
        public GyroSphereModels sphereModel;
        public int gameTime;
        public string playerName;
        public string encodedGameRecord;

        public GameRecord GetGameRecord()
        {
            return new GameRecord(encodedGameRecord);
        }
    }
}
