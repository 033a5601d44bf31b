using System;

namespace Gyro
{
    /// <summary>
    /// The player's result on one level; a best time of 0 means the level was never finished.
    /// </summary>
    [Serializable]
    public class UserLevelData
    {
        public int levelID;
        public int bestTime;
        public int stars;

        public int GetBestTime()
        {
            return bestTime;
        }
    }
}
