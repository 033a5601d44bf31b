using System;

namespace Gyro
{
    /// <summary>
    /// A level of the settings file; starTimes are the times in milliseconds for one, two and
    /// three stars, slowest first.
    /// </summary>
    [Serializable]
    public class LevelDefinition
    {
        public int levelID;
        public int levelVersion;
        public string levelName;
        public int environment;
        public int[] starTimes = new int[0];

        /// <summary>
        /// A star for each star time the run is within; no time (0 or less) gives none.
        /// </summary>
        public int GetStarsCountForTime(int timeInMilliseconds)
        {
            int stars = 0;
            foreach (int starTime in starTimes)
            {
                if (timeInMilliseconds > 0 && timeInMilliseconds <= starTime)
                {
                    stars++;
                }
            }
            return stars;
        }
    }
}
