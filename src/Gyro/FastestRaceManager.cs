/*
 * Keeps at most one fastest race per level ID and version in memory, and moves the whole list to
 * and from UserPrefs as a single JSON string. Load replaces the list with what is stored.
 * OfferRace changes only the in-memory list. A kept race is written only when Save is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Keeps the fastest race of each level version, stored in UserPrefs.
    /// </summary>
    public class FastestRaceManager : IStorable
    {
        /// <summary>
        /// Wrapper object so JsonUtility, which cannot serialize a bare list at top level, can hold
        /// the races.
        /// </summary>
        [Serializable]
        private class StoredRaces
        {
            public List<FastestRace> races = new List<FastestRace>();
        }

        private StoredRaces stored = new StoredRaces();

        public void Load()
        {
            // Starts from an empty list, so with the "{}" default nothing from an earlier load
            // survives.
            stored = new StoredRaces();
            JsonUtility.FromJsonOverwrite(UserPrefs.GetString(PlayerPrefsKeys.STORED_FASTESTRACE_DATA, "{}"), stored);
        }

        public void Save()
        {
            UserPrefs.SetString(PlayerPrefsKeys.STORED_FASTESTRACE_DATA, JsonUtility.ToJson(stored));
        }

        public FastestRace GetFastestRace(int levelID, int levelVersion)
        {
            return stored.races.Find(race => race.levelID == levelID && race.levelVersion == levelVersion);
        }

        /// <summary>
        /// Keeps the race when the level has none yet or it is faster; returns whether it was kept.
        /// </summary>
        public bool OfferRace(int levelID, int levelVersion, GameRecord gameRecord, int gameTime, string playerName)
        {
            FastestRace current = GetFastestRace(levelID, levelVersion);
            // Ties lose: with 42000 stored, an offered 42000 is refused and 41999 replaces it.
            if (current != null && current.gameTime <= gameTime)
            {
                return false;
            }
            // With no current race this removes nothing.
            stored.races.Remove(current);
            stored.races.Add(new FastestRace
            {
                levelID = levelID,
                levelVersion = levelVersion,
                sphereModel = gameRecord.sphereModel,
                gameTime = gameTime,
                playerName = playerName,
                encodedGameRecord = gameRecord.Encode(),
            });
            return true;
        }
    }
}
