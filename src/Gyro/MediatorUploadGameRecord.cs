/*
 * Serializes a race's level, player, time, deaths, status and encoded record to JSON and posts it
 * to the backend. The constructor returns straight away, while Upload waits for the answer and
 * logs either the reply body or the failure.
 */
using System;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace Gyro
{
    /// <summary>
    /// Sends a race to the backend in the background and logs the answer.
    /// </summary>
    public class MediatorUploadGameRecord
    {
        [Serializable]
        private class Race
        {
            public int levelID;
            public string playerName;
            public int gameTime;
            public int deaths;
            public int status;
            public string record;
        }

        /// <summary>
        /// One static client is reused for every upload, not created per race.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        public MediatorUploadGameRecord(SharedData shared, GameRecord record, int gameTime, int deaths, BackendRaceStatus status)
        {
            var race = new Race
            {
                levelID = shared.economy.GetSessionLevelID(),
                playerName = shared.economy.GetPlayerName(),
                gameTime = gameTime,
                deaths = deaths,
                status = (int)status,
                record = record.Encode(),
            };
            Debug.Log("Upload sent: level " + race.levelID + ", " + status);
            // Not awaited: the upload runs on after the constructor returns.
            Upload(JsonUtility.ToJson(race));
        }

        /// <summary>
        /// Being async void, nothing can observe its exceptions, so all of them are caught and
        /// logged here.
        /// </summary>
        private static async void Upload(string json)
        {
            try
            {
                // An error status from the server is not an exception for PostAsync, so its body
                // is logged as an answer too.
                HttpResponseMessage response = await client.PostAsync(BackendConfig.urlBase + BackendConfig.urlSaveRace, new StringContent(json, Encoding.UTF8, "application/json"));
                Debug.Log("Upload answered: " + await response.Content.ReadAsStringAsync());
            }
            catch (Exception e)
            {
                Debug.Log("Upload failed: " + e.Message);
            }
        }
    }
}
