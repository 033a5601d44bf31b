/*
 * Holds the saved progress in one serializable inventory, read from UserPrefs as JSON in Init and
 * written back by Save. It also holds the current session (level, objective, sphere slot) and the
 * timing of the current run. StartSession checks the level and sphere before storing them. During
 * a run, StartRun stamps the start time, PauseRun adds up paused time and GetGameTime derives
 * milliseconds from both. FinishRun freezes that time, records a completed run's best time and
 * stars, unlocks the next level and saves. Level, arena and sphere definitions come from
 * GameSettings, and sphere data is built from the progression slot on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// The player's progress (unlocked levels, best times and stars, spheres, name), stored in
    /// UserPrefs, and the session and run being played. There is no currency or energy here.
    /// </summary>
    public class Economy : IEconomy
    {
        [Serializable]
        private class UserInventory
        {
            /// <summary>
            /// FromJsonOverwrite only sets fields found in the JSON, so these defaults are a new
            /// player's state: level 1 unlocked, one sphere unlocked and slot 0 selected.
            /// </summary>
            public int lastUnlockedLevelID = 1;
            public int unlockedSpheres = 1;
            public int selectedSphere;
            public string playerName = string.Empty;
            /// <summary>
            /// Only levels finished with every checkpoint are stored here; other levels get empty
            /// details from GetUserLevelDetails.
            /// </summary>
            public List<UserLevelData> levels = new List<UserLevelData>();
        }

        private GameSettings settings;
        private UserInventory inventory;

        private int sessionLevelID;
        private GameObjective sessionObjective = new GameObjective();
        /// <summary>
        /// -1 means no session sphere; FinishSession sets it back to -1.
        /// </summary>
        private int sessionSphereIndex = -1;

        private bool runStarted;
        private float runStartTime;
        private float pausedTime;
        /// <summary>
        /// -1 means the run is not paused; PauseRun and GetGameTime test its sign.
        /// </summary>
        private float pauseStartTime = -1;
        /// <summary>
        /// -1 means the run has not finished. Once FinishRun sets it, GetGameTime returns it
        /// unchanged until ResetRun.
        /// </summary>
        private int finishedGameTime = -1;
        private int deathCount;
        private RunFinishInfo lastRunFinishInfo;

        public void Init(ABTestSegments abTestSegment)
        {
            settings = GameSettings.Load();
            inventory = new UserInventory();
            // With nothing saved the JSON is "{}", so every field keeps its default.
            JsonUtility.FromJsonOverwrite(UserPrefs.GetString(PlayerPrefsKeys.STORED_USER_INVENTORY, "{}"), inventory);
        }

        public void Save()
        {
            UserPrefs.SetString(PlayerPrefsKeys.STORED_USER_INVENTORY, JsonUtility.ToJson(inventory));
            UserPrefs.Save();
        }

        //Sessions and runs-----------------------------------------------------

        public StartSessionStatus StartSession(int levelID, GameObjective gameObjective, int sphereIndex)
        {
            LevelDefinition level = GetLevelSettings(levelID);
            // An unknown level ID and a locked level both give FAIL_LEVEL_LOCKED.
            if (level == null || IsLevelLocked(this, level))
            {
                return StartSessionStatus.FAIL_LEVEL_LOCKED;
            }
            if (GetUserSphere(sphereIndex) == null)
            {
                return StartSessionStatus.FAIL_NO_SPHERE_SELECTED;
            }
            sessionLevelID = levelID;
            sessionObjective = gameObjective;
            sessionSphereIndex = sphereIndex;
            ResetRun();
            return StartSessionStatus.SUCCESS;
        }

        /// <summary>
        /// The one rule the menus share with StartSession: a level is locked until the one before
        /// it is finished and its arena is opened.
        /// </summary>
        public static bool IsLevelLocked(IEconomy economy, LevelDefinition level)
        {
            // For example, with last unlocked level 5 and opened environments {0, 1}, level 6 in
            // environment 0 is locked by its ID, and level 3 in environment 2 is locked by its
            // arena.
            return level.levelID > economy.GetLastUnlockedLevelID() || !economy.GetOpenedEnvironments().Contains(level.environment);
        }

        public void FinishSession()
        {
            sessionLevelID = 0;
            sessionObjective = new GameObjective();
            sessionSphereIndex = -1;
            ResetRun();
        }

        public void StartRun(Dictionary<CollectableTypes, int> collectablesInTotal)
        {
            // The reset clears pause, finish and death values left over from an earlier run.
            ResetRun();
            runStarted = true;
            runStartTime = Time.time;
            Debug.Log("Run started");
        }

        public void ResetRun()
        {
            runStarted = false;
            pausedTime = 0;
            pauseStartTime = -1;
            finishedGameTime = -1;
            deathCount = 0;
        }

        public void PauseRun(bool paused)
        {
            // A second pause keeps the first start time, and a resume without a pause does
            // nothing.
            if (paused && pauseStartTime < 0)
            {
                pauseStartTime = Time.time;
            }
            else if (!paused && pauseStartTime >= 0)
            {
                // For example, a pause at 10.0 s and a resume at 12.5 s add 2.5 s to pausedTime.
                pausedTime += Time.time - pauseStartTime;
                pauseStartTime = -1;
            }
        }

        /// <summary>
        /// Milliseconds since the run started, without its pauses; it stops when the run finishes.
        /// </summary>
        public int GetGameTime()
        {
            if (finishedGameTime >= 0)
            {
                return finishedGameTime;
            }
            if (!runStarted)
            {
                return 0;
            }
            // While paused, the clock reads at the pause start, so time stands still. For example,
            // a start at 3.0 s, 2.5 s paused and now 20.0 s give (20.0 - 3.0 - 2.5) × 1000 = 14500
            // ms.
            float now = pauseStartTime >= 0 ? pauseStartTime : Time.time;
            return Mathf.RoundToInt((now - runStartTime - pausedTime) * 1000f);
        }

        /// <summary>
        /// Only a run through every checkpoint counts: it may set the best time and stars and
        /// unlocks the next level.
        /// </summary>
        public RunFinishInfo FinishRun(bool allCheckpointsActivated)
        {
            int gameTime = GetGameTime();
            finishedGameTime = gameTime;
            LevelDefinition level = GetLevelSettings(sessionLevelID);
            // For a level never finished, this is a new object that is not in inventory.levels
            // yet; it is added below only for a completed run.
            UserLevelData userLevel = GetUserLevelDetails(sessionLevelID);
            var info = new RunFinishInfo { levelID = sessionLevelID, gameTime = gameTime, deathCount = deathCount, completed = allCheckpointsActivated };
            if (allCheckpointsActivated)
            {
                // A best time of 0 means never finished, so the first completed run always sets
                // it. Stars are stored only together with a new best time.
                if (userLevel.bestTime == 0 || gameTime < userLevel.bestTime)
                {
                    userLevel.bestTime = gameTime;
                    userLevel.stars = level.GetStarsCountForTime(gameTime);
                    info.isNewBestTime = true;
                }
                // A new entry from GetUserLevelDetails is added once; an entry found in the list
                // is already stored.
                if (!inventory.levels.Contains(userLevel))
                {
                    inventory.levels.Add(userLevel);
                }
                // The reported stars belong to this run even when it is not a new best.
                info.stars = level.GetStarsCountForTime(gameTime);
                // Only finishing the last unlocked level unlocks another, and only when the next
                // ID is defined. Replaying an earlier level unlocks nothing, and unlockedLevelID
                // keeps its default.
                if (sessionLevelID == inventory.lastUnlockedLevelID && GetLevelSettings(sessionLevelID + 1) != null)
                {
                    inventory.lastUnlockedLevelID++;
                    info.unlockedLevelID = inventory.lastUnlockedLevelID;
                }
                // An incomplete run changes and saves nothing in the inventory.
                Save();
            }
            // For an incomplete run this is the stored best, which is 0 if the level was never
            // finished.
            info.bestTime = userLevel.bestTime;
            lastRunFinishInfo = info;
            return info;
        }

        public RunFinishInfo GetLastRunFinishInfo()
        {
            return lastRunFinishInfo;
        }

        public int GetSessionLevelID()
        {
            return sessionLevelID;
        }

        public GameObjective GetSessionGameObjective()
        {
            return sessionObjective;
        }

        public int GetSessionSphereIndex()
        {
            return sessionSphereIndex;
        }

        public void IncreaseDeathCount()
        {
            deathCount++;
        }

        public int GetDeathCount()
        {
            return deathCount;
        }

        //Levels----------------------------------------------------------------

        public LevelDefinition GetLevelSettings(int levelID)
        {
            // Null when no defined level has this ID.
            return settings.levels.FirstOrDefault(level => level.levelID == levelID);
        }

        public Dictionary<int, LevelDefinition> GetAllLevelSettings()
        {
            // Level IDs must be unique in settings; otherwise ToDictionary throws an
            // ArgumentException.
            return settings.levels.ToDictionary(level => level.levelID);
        }

        /// <summary>
        /// A level never finished gives empty details (best time 0, no stars).
        /// </summary>
        public UserLevelData GetUserLevelDetails(int levelID)
        {
            return inventory.levels.Find(level => level.levelID == levelID) ?? new UserLevelData { levelID = levelID };
        }

        public Dictionary<int, UserLevelData> GetAllUserLevelDetails()
        {
            // Every defined level gets an entry, whether finished or not.
            return settings.levels.ToDictionary(level => level.levelID, level => GetUserLevelDetails(level.levelID));
        }

        public int GetLastUnlockedLevelID()
        {
            return inventory.lastUnlockedLevelID;
        }

        public int GetTotalNumberOfStars()
        {
            return inventory.levels.Sum(level => level.stars);
        }

        public List<int> GetOpenedEnvironments()
        {
            int stars = GetTotalNumberOfStars();
            // For example, with 7 stars, arenas needing 0 and 6 stars are open and one needing 8
            // is not.
            return settings.arenas.Where(arena => arena.starsNeeded <= stars).Select(arena => arena.environment).ToList();
        }

        public MissionTypes GetMissionForLevel(int levelID)
        {
            return MissionTypes.FinishLevel;
        }

        public string GetPlayerName()
        {
            // The name passes through CheckPlayerName both when it is read and when it is written.
            return GameCommon.CheckPlayerName(inventory.playerName);
        }

        public void SetPlayerName(string playerName)
        {
            inventory.playerName = GameCommon.CheckPlayerName(playerName);
            Debug.Log("Player name: " + inventory.playerName);
            Save();
        }

        //Spheres---------------------------------------------------------------

        public bool SetSelectedSphere(int sphereIndex)
        {
            // Only an unlocked slot can be selected, and the choice is saved at once.
            if (GetUserSphere(sphereIndex) == null)
            {
                return false;
            }
            inventory.selectedSphere = sphereIndex;
            Save();
            return true;
        }

        public GyroSphereData GetSelectedSphereData()
        {
            return GetUserSphere(inventory.selectedSphere);
        }

        public int GetSelectedSphereSlotIndex()
        {
            return inventory.selectedSphere;
        }

        /// <summary>
        /// One entry a slot of the progression; a slot not unlocked yet is null.
        /// </summary>
        public List<GyroSphereData> GetUserSpheres()
        {
            return Enumerable.Range(0, settings.spheres.Length).Select(GetUserSphere).ToList();
        }

        public GyroSphereData GetUserSphere(int sphereIndex)
        {
            // Null for a negative index, a slot not yet unlocked, or an index beyond the
            // progression.
            if (sphereIndex < 0 || sphereIndex >= inventory.unlockedSpheres || sphereIndex >= settings.spheres.Length)
            {
                return null;
            }
            var progression = settings.spheres[sphereIndex];
            // A new object is built on each call from the progression slot's values.
            return new GyroSphereData { model = progression.model, slotIndex = sphereIndex, topSpeed = progression.topSpeed, handling = progression.handling };
        }

        public int GetUserSphereCount()
        {
            return settings.spheres.Length;
        }

        /// <summary>
        /// Unlocks the next sphere of the progression once its unlock level is reached.
        /// </summary>
        public GyroSphereData TryUnlockUserSphere()
        {
            // Spheres unlock in order, one per call, once lastUnlockedLevelID reaches the next
            // slot's unlockLevel. For example, with 2 spheres unlocked, slot 2 needing level 4 and
            // last unlocked level 4, slot 2 unlocks and is returned.
            if (inventory.unlockedSpheres >= settings.spheres.Length || settings.spheres[inventory.unlockedSpheres].unlockLevel > inventory.lastUnlockedLevelID)
            {
                return null;
            }
            inventory.unlockedSpheres++;
            Save();
            // After the increment, the new slot's index is unlockedSpheres - 1.
            return GetUserSphere(inventory.unlockedSpheres - 1);
        }

        public SlotInfoVO[] GetSlotsInfo()
        {
            // Locked slots stay null, so array indices match slot indices.
            return GetUserSpheres().Select(sphere => sphere == null ? null : GetSlotInfo(sphere)).ToArray();
        }

        /// <summary>
        /// Top speed and handling run over GameConfig's ranges; the visual levels follow the stats.
        /// </summary>
        public SlotInfoVO GetSlotInfo(GyroSphereData sphere)
        {
            var info = new SlotInfoVO();
            // A stat of 0 to 1 maps to visual levels 1 to 5. For example, a top speed of 0.6 gives
            // RoundToInt(2.4) + 1 = 3.
            info.visualInfo.tireLevel = GameCommon.GetVisualWheelLevel(Mathf.RoundToInt(sphere.topSpeed * 4) + 1);
            info.visualInfo.bodyLevel = GameCommon.GetVisualBodyLevel(Mathf.RoundToInt(sphere.handling * 4) + 1);
            info.visualInfo.coreLevel = GameCommon.GetVisualCoreLevel(1);
            info.physicalInfo.maxTopSpeed = GameConfig.TOPSPEED_MAX;
            // Mathf.Lerp clamps its t to 0 to 1, so stats outside that range give the range ends.
            info.physicalInfo.topSpeed = Mathf.Lerp(GameConfig.TOPSPEED_MIN, GameConfig.TOPSPEED_MAX, sphere.topSpeed);
            info.physicalInfo.handling = Mathf.Lerp(GameConfig.HANDLING_MIN, GameConfig.HANDLING_MAX, sphere.handling);
            return info;
        }
    }
}
