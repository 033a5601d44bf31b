namespace Gyro
{
    /// <summary>
    /// The recorded opponent of a PVP objective; the record is a file of GameRecordsHandler.
    /// </summary>
    public class PVPData
    {
        public string gameRecordName;
        public GyroSphereModels opponentModel;
        public int opponentTopSpeedLevel;
        public int opponentHandlingLevel;
        public int opponentEnergyLevel;
    }

    /// <summary>
    /// The recorded opponent of a PVP challenge objective.
    /// </summary>
    public class PvpChallengeData : PVPData
    {
    }
}
