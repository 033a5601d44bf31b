namespace Gyro
{
    /// <summary>
    /// The result of a finished run; unlockedLevelID is 0 when the run opened no new level.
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
    }
}
