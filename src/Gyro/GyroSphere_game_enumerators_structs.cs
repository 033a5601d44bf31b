/*
 * Defines enums for in-app purchase products and results and for onboarding steps, plus plain data
 * structs for player-versus-player races and challenges. The Info structs pair a status enum with
 * level, player and opponent names, the opponent's time, and currency, entry cost and reward
 * amounts. The Input structs add a game record name, the opponent's sphere model and three
 * opponent upgrade levels.
 */
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Undefined is last, so default(IAPProductType) is Diamonds1, not Undefined; code must assign
    /// Undefined explicitly to mean no product.
    /// </summary>
    public enum IAPProductType
    {
        Diamonds1,
        Diamonds2,
        Diamonds3,
        Diamonds4,
        Diamonds5,
        Undefined
    }

    /// <summary>
    /// Here Undefined is first, so a default IAPPurchaseResult reads as Undefined rather than
    /// Success.
    /// </summary>
    public enum IAPPurchaseResult
    {
        Undefined,
        Success,
        FailIAPNotInitialised,
        FailProductNotAvailable,
        FailPurchaseFailed
    }

    public enum OnboardingActionType
    {
        AppStarted,
        AppLoaded,
        AutoHelp,
        LevelXInfo,
        LevelXSelectSphere,
        LevelXLoaded,
        LevelXStarted,
        LevelXFinish,
        LevelXFinishScreen,
        LevelXMap,
        LevelXPlayAgain,
        LevelXWatch,
        LevelXExit,
        LevelXQuitApp,
        SphereUnlocked
    }

    /// <summary>
    /// As a struct it is copied on assignment and when passed by value, so changing a copy leaves
    /// the original unchanged.
    /// </summary>
    public struct PVPChallengeInfo
    {
        public PVPChallengeStatus status;
        public int levelID;
        public string levelName;
        public string userName;
        public string opponentName;
        public int opponentTime;
        public int availableCurrency;
        public int entryCost;
        public int rewardWin;
        public int rewardLose;
    }

    public struct PVPChallengeInput
    {
        public string gameRecordName;
        public int levelID;
        public int opponentTime;
        public string opponentName;
        public GyroSphereModels opponentModel;
        public int opponentTopSpeedLevel;
        public int opponentHandlingLevel;
        public int opponentEnergyLevel;
    }

    /// <summary>
    /// A default PVPInfo has status CONNECTING, the first PVPStatus member.
    /// </summary>
    public struct PVPInfo
    {
        public PVPStatus status;
        public int pvpID;
        public int tier;
        public int levelID;
        public string levelName;
        public string userName;
        public float userBestTime;
        public long closeTime;
        public int remainingTries;
        public int attemptCount;
        public float averageResult;
        public int opponentTime;
        public string opponentName;
        public int availableCurrency;
        public int entryCost;
        public int rewardWin;
        public int rewardLose;
        public int openedPVPCount;
    };

    public struct PVPInput
    {
        public string gameRecordName;
        public int pvpId;
        public int tier;
        public int levelID;
        public int opponentTime;
        public string opponentName;
        public GyroSphereModels opponentModel;
        public int opponentTopSpeedLevel;
        public int opponentHandlingLevel;
        public int opponentEnergyLevel;
    }
}
