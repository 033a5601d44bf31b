using System.Collections.Generic;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Backed by byte, so values must stay within 0 to 255.
    /// </summary>
    public enum OperationStatus : byte { NoData = 0, OK = 1, UserDataOnly = 2 };

    /// <summary>
    /// Economy contract: one session holds a level, objective and sphere, and runs happen inside
    /// it.
    /// </summary>
    public interface IEconomy
    {

        //Methods--------------------------------------------------------------

        void Init(ABTestSegments abTestSegment);

        /// <summary>
        /// Persists economy state; call after changes that must survive an app restart.
        /// </summary>
        void Save();

        /// <summary>
        /// Fails if:
        /// - not enough energy
        /// - level locked
        /// - no sphere selected
        /// Otherwise successful
        /// </summary>
        /// <returns>
        /// SUCCESS,
        /// FAIL_NO_ENERGY,
        /// FAIL_LEVEL_LOCKED,
        /// FAIL_NO_SPHERE_SELECTED,
        /// FAIL_OTHER
        /// </returns>
        StartSessionStatus StartSession(int levelID, GameObjective gameObjective, int sphereIndex);

        /// <summary>
        /// Ends the session opened by StartSession; the session getters refer to that session.
        /// </summary>
        void FinishSession();

        /// <summary>
        /// Takes the collectable totals of the level so the run can compare collected amounts
        /// against them.
        /// </summary>
        void StartRun(Dictionary<CollectableTypes, int> collectablesInTotal);

        void ResetRun();

        void PauseRun(bool paused);

        /// <summary>
        /// The result is also kept for GetLastRunFinishInfo, so read that only after a run has
        /// finished.
        /// </summary>
        RunFinishInfo FinishRun(bool allCheckpointsActivated);

        RunFinishInfo GetLastRunFinishInfo();

        int GetSessionLevelID();

        GameObjective GetSessionGameObjective();

        int GetSessionSphereIndex();

        void IncreaseDeathCount();

        int GetDeathCount();

        int GetGameTime();

        LevelDefinition GetLevelSettings(int levelID);

        Dictionary<int, LevelDefinition> GetAllLevelSettings();

        UserLevelData GetUserLevelDetails(int levelID);

        Dictionary<int, UserLevelData> GetAllUserLevelDetails();

        //Get Last Unlocked Level ID
        int GetLastUnlockedLevelID();

        int GetTotalNumberOfStars();

        string GetPlayerName();

        //Spheres--------------------------------------------------------------
        /// <summary>
        /// Returns true if sphere is assigned to a slot
        /// </summary>
        bool SetSelectedSphere(int sphereIndex);

        /// <summary>
        /// Returns the Orb Data of the selected orb
        /// </summary>
        GyroSphereData GetSelectedSphereData();

        /// <summary>
        /// Return the slot index of the selected orb
        /// </summary>
        int GetSelectedSphereSlotIndex();

        /// <summary>
        /// Returns the user's orb list
        /// </summary>
        List<GyroSphereData> GetUserSpheres();

        /// <summary>
        /// Returnes the user orb according to index
        /// </summary>
        GyroSphereData GetUserSphere(int sphereIndex);

        /// <summary>
        /// Count of the list from GetUserSpheres; valid sphere indexes run from 0 to this count
        /// minus one.
        /// </summary>
        int GetUserSphereCount();

        /// <summary>
        /// Unlock new Gyrosphere Orb if available, otherwise returns NULL
        /// </summary>
        GyroSphereData TryUnlockUserSphere();

        //--FINAL UPDATE-----------------------------------------------------------
        /// <summary>
        /// Gets a new mission for the level or an empty object, depending upon availability
        /// </summary>
        MissionTypes GetMissionForLevel(int levelID);

        /// <summary>
        /// Gets all the 3 sphere slots' ifo
        /// </summary>
        SlotInfoVO[] GetSlotsInfo();

        /// <summary>
        /// Gets the specific slot info for a given sphere data
        /// </summary>
        SlotInfoVO GetSlotInfo(GyroSphereData sphere);

        /// <summary>
        /// Gets the opened environment IDs
        /// </summary>
        List<int> GetOpenedEnvironments();

        /// <summary>
        /// Paired with GetPlayerName; an empty or null name is not rejected by this contract.
        /// </summary>
        void SetPlayerName(string playerName);
    }

    /// <summary>
    /// Implementers persist their own state; Load before reading and Save after changing it.
    /// </summary>
    public interface IStorable
    {
        void Save();
        void Load();
    }
}

public interface IState
{
    void Enter();
    void Exit();
    void Update();
}

/// <summary>
/// A float value that can be read and written, such as a bar or meter.
/// </summary>
public interface IField
{
    float GetValue();
    void SetValue(float amount);
}

public enum HAlign
{
    left = 0,
    center = 1,
    right = 2
}

/// <summary>
/// Numbers run bottom to top, the reverse of the declaration order, so do not cast from HAlign.
/// </summary>
public enum VAlign
{
    top = 2,
    center = 1,
    bottom = 0
}

/// <summary>
/// Tuning presets for sphere physics. Presets 2, 3 and 4 hold the same values; change each one
/// separately if they should differ.
/// </summary>
public static class PresetValues0
{
    public const float topSpeed = 23.187023f;
    public const float acceleration = 1f;
    public const float grip = 0.9f;
    public const float jumpPower = 0f;
    public const float bounciness = 0.25f;
    public const float magnetPower = 0f;
}

public static class PresetValues1
{
    public const float topSpeed = 8f;
    public const float acceleration = 0.25f;
    public const float grip = 0.9f;
    public const float jumpPower = 0f;
    public const float bounciness = 0.25f;
    public const float magnetPower = 0f;
}

public static class PresetValues2
{
    public const float topSpeed = 35f;
    public const float acceleration = 0.25f;
    public const float grip = 0.9f;
    public const float jumpPower = 5f;
    public const float bounciness = 0.5f;
    public const float magnetPower = 80f;
}

public static class PresetValues3
{
    public const float topSpeed = 35f;
    public const float acceleration = 0.25f;
    public const float grip = 0.9f;
    public const float jumpPower = 5f;
    public const float bounciness = 0.5f;
    public const float magnetPower = 80f;
}

public static class PresetValues4
{
    public const float topSpeed = 35f;
    public const float acceleration = 0.25f;
    public const float grip = 0.9f;
    public const float jumpPower = 5f;
    public const float bounciness = 0.5f;
    public const float magnetPower = 80f;
}

public static class PresetValues5
{
    public const float topSpeed = 50f;
    public const float acceleration = 1.5f;
    public const float grip = 0.9f;
    public const float jumpPower = 0f;
    public const float bounciness = 0.25f;
    public const float magnetPower = 0f;
}

public enum InterstitialAdPlacement
{
    FinishLevel,  // After the level finished
    Respawn, // When the user quits the game and does not wish to continue
    ChangeScreen
}

public enum RewardedAdPlacement
{
    PVPExtraTry,
    PVPTicket,
    LowEnergy
};

public enum RewardedAdUserAction
{
    Watch,
    Quit,
    Pay,
    OpenBuyDiamonds
}

/// <summary>
/// Values are grouped by range: below 10 spawning, 11 and up loading, 21 and up in play. A range
/// check on the number breaks if entries move between groups.
/// </summary>
public enum GameState
{
    NoGame = -1,
    CanceledSpawn = 1,
    WillSpawn,
    LevelLoading = 11,
    LevelReady,
    Playing = 21,
    ReadyToStart,
    ReadyToContinue,
    Paused,
    Finished,
    SpawningForStart,
    SpawningForRestart,
    SpawningForReset
}

namespace CaltaLia
{
    /// <summary>
    /// Signed values let -1, 0 and 1 be used as multipliers for offsets; the numbers are opposite
    /// to VAlign.
    /// </summary>
    public enum VerticalAlign
    {
        Top = 1,
        Center = 0,
        Bottom = -1
    }

    public enum HorizontalAlign
    {
        Left = -1,
        Center = 0,
        Right = 1
    }
}
