/*
 * Holds constant string keys for stored data and an enum of game session statuses.
 */
namespace Gyro
{
    /// <summary>
    /// Each key must stay unique, since two constants with the same string would read and write the
    /// same stored entry.
    /// </summary>
    public static class PlayerPrefsKeys
    {
        public const string STORED_USER_INVENTORY = "UserInventory";

        /// <summary>
        /// Its string differs from STORED_USER_INVENTORY, so data stored under the two keys never
        /// overlaps.
        /// </summary>
        public const string STORED_USER_INVENTORY_OLD = "StoredUserInventory";

        public const string STORED_PVP_DATA = "StoredPVPData";

        public const string STORED_PVP_CHALLENGE_DATA = "StoredPVPChallengeData";

        public const string PLAYTEST_DATA = "PlaytestData";

        public const string STORED_ANALYTICS_DATA = "StoredAnalyticsData";

        public const string STORED_ANALYTICS_ONBOARDING_DATA = "StoredAnalyticsOnboardingData";



        public const string STORED_SESSIONMANAGER_DATA = "StoredSessionManagerData";

        public const string STORED_ADMANAGER_DATA = "StoredAdManagerData";

        public const string STORED_SOUNDCONTROLLER_DATA = "StoredSoundData";

        public const string STORED_FASTESTRACE_DATA = "StoredFastestRaceData";
    }

    /// <summary>
    /// Unknown is first, so it is the default value (0) of any uninitialized field of this type.
    /// </summary>
    public enum GameSessionStatus
    {
        Unknown,
        Map,
        LevelInfo,
        SelectSphere,
        InLevel,
        WatchRace,
        FinishAnimation,
        FinishScreen,
        Loading,
        IAP,
        InterstitialAd,
        RewardedAd
    };
};
