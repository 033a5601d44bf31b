using System;
using System.Collections.Generic;
using UnityEngine;

namespace Gyro.AnalyticsEvent
{
    /// <summary>
    /// The player's first steps: each action is sent once per level, ever; the sent ones are saved.
    /// </summary>
    public class AnalyticsOnboarding
    {
        [Serializable]
        private class SentActions
        {
            public List<string> actions = new List<string>();
        }

        private SentActions sent;

        public void LogAction(OnboardingActionType action, int levelID)
        {
            // Read on first use: the controller is made before the saved prefs are loaded.
            if (sent == null)
            {
                sent = new SentActions();
                JsonUtility.FromJsonOverwrite(UserPrefs.GetString(PlayerPrefsKeys.STORED_ANALYTICS_ONBOARDING_DATA, "{}"), sent);
            }
            string key = action + "_" + levelID;
            if (!sent.actions.Contains(key))
            {
                sent.actions.Add(key);
                UserPrefs.SetString(PlayerPrefsKeys.STORED_ANALYTICS_ONBOARDING_DATA, JsonUtility.ToJson(sent));
                AnalyticsController.Send("Onboarding", "action", action, "level", levelID);
            }
        }
    }
}
