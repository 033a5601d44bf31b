/*
 * Turns game events into analytics custom events. Each public Log method lays out its arguments as
 * alternating names and values. Send folds these pairs into a dictionary and passes it to
 * Analytics.CustomEvent. LevelExit and LevelQuit share one field layout through SendLevelEnd. The
 * onboarding tracker calls the same Send under the event name "Onboarding". Enum values such as
 * the mission, placement and ad result go into the dictionary as boxed enums.
 */
using System.Collections.Generic;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

namespace Gyro.AnalyticsEvent
{
    /// <summary>
    /// Sends the game's events, each with its values, to the analytics service.
    /// </summary>
    public class AnalyticsController
    {
        /// <summary>
        /// Each controller creates its own onboarding tracker, which reads the saved onboarding
        /// data on its first use.
        /// </summary>
        public AnalyticsOnboarding AnalyticsOnboarding { get; } = new AnalyticsOnboarding();

        public void LogLevelStart(int levelID, GyroSphereData sphere, MissionTypes missionType, int stars)
        {
            // The sphere is identified by its model alone; its slot and stats are not sent.
            Send("LevelStart", "level", levelID, "sphere", sphere.model, "mission", missionType, "stars", stars);
        }

        public void LogLevelPlayAgain(int levelID, GyroSphereData sphere, RunFinishInfo info)
        {
            // Time, stars and deaths come from the finished run's info rather than from separate
            // arguments.
            Send("LevelPlayAgain", "level", levelID, "sphere", sphere.model, "time", info.gameTime, "stars", info.stars, "deaths", info.deathCount);
        }

        public void LogLevelRestart(int levelID, int gameTime, int spawnpoint, GyroSphereData sphere, MissionTypes missionType)
        {
            // This event has no stars or deaths field, unlike the end-of-level events.
            Send("LevelRestart", "level", levelID, "time", gameTime, "spawnpoint", spawnpoint, "sphere", sphere.model, "mission", missionType);
        }

        public void LogLevelExit(int levelID, GyroSphereData sphere, MissionTypes missionType, int stars, int gameTime, int deaths, int spawnpoint)
        {
            SendLevelEnd("LevelExit", levelID, sphere, missionType, stars, gameTime, deaths, spawnpoint);
        }

        public void LogLevelQuit(int levelID, GyroSphereData sphere, MissionTypes missionType, int stars, int gameTime, int deaths, int spawnpoint)
        {
            SendLevelEnd("LevelQuit", levelID, sphere, missionType, stars, gameTime, deaths, spawnpoint);
        }

        public void LogCheckpoint(int levelID, GyroSphereData sphere, MissionTypes missionType, int stars, int checkpoints, int gameTime, int deaths, int spawnpoint)
        {
            Send("Checkpoint", "level", levelID, "sphere", sphere.model, "mission", missionType, "stars", stars, "checkpoints", checkpoints, "time", gameTime, "deaths", deaths, "spawnpoint", spawnpoint);
        }

        public void LogRespawn(int levelID, int spawnpoint, bool byButton)
        {
            // byButton is sent as a bool under "button".
            Send("Respawn", "level", levelID, "spawnpoint", spawnpoint, "button", byButton);
        }

        public void LogInterstitialAd(int lastUnlockedLevelID, InterstitialAdPlacement placement, ShowResult result)
        {
            Send("InterstitialAd", "lastUnlockedLevel", lastUnlockedLevelID, "placement", placement, "result", result);
        }

        public void ResumedGame(int lastUnlockedLevelID)
        {
            Send("ResumedGame", "lastUnlockedLevel", lastUnlockedLevelID);
        }

        private void SendLevelEnd(string eventName, int levelID, GyroSphereData sphere, MissionTypes missionType, int stars, int gameTime, int deaths, int spawnpoint)
        {
            // Exit and quit send the same seven fields and differ only in the event name.
            Send(eventName, "level", levelID, "sphere", sphere.model, "mission", missionType, "stars", stars, "time", gameTime, "deaths", deaths, "spawnpoint", spawnpoint);
        }

        /// <summary>
        /// Values come as name, value pairs.
        /// </summary>
        internal static void Send(string eventName, params object[] values)
        {
            var data = new Dictionary<string, object>();
            // The count of values must be even: values[i] is a name and values[i + 1] its value.
            // With an odd count, the last read is out of range and throws.
            for (int i = 0; i < values.Length; i += 2)
            {
                // A repeated name keeps its last value, because the indexer overwrites. A name
                // that is not a string makes the cast throw.
                data[(string)values[i]] = values[i + 1];
            }
            Analytics.CustomEvent(eventName, data);
        }
    }
}
