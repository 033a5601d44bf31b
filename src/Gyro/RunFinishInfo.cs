namespace Gyro
{
    /// <summary>
    /// The result of a finished run; completed when it passed every checkpoint, unlockedLevelID is 0
    /// when it opened no new level.
    /// </summary>
    public class RunFinishInfo
    {
        public int levelID;
        public int gameTime;
        public int bestTime;
        public int stars;
        public bool isNewBestTime;
        public int unlockedLevelID;
        public int deathCount;
        public bool completed;
    }
}
