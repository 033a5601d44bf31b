namespace Gyro
{
    /// <summary>
    /// What a session is played for; data holds the mission's own details (PVPData,
    /// PvpChallengeData, a v1 mission) or null.
    /// </summary>
    public class GameObjective
    {
        public MissionTypes missionType = MissionTypes.NoMission;
        public object data;

        public void Set(MissionTypes missionType, object data)
        {
            this.missionType = missionType;
            this.data = data;
        }
    }
}
