/*
 * Shared game helpers: fixed visual part levels, arena names by environment number, game-time
 * formatting and comparison, player name checks, and a lazily built table of sphere models.
 * GameCommon keeps no state apart from two read-only settings. GyroSphereDetails keeps a static
 * array that is filled on first use and indexed by each model's enum value. FormatTime reuses
 * CaltaLia.TimeUtils to split seconds, while FormatGameTime does its own millisecond arithmetic.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Gyro
{
    public static class GameCommon
    {
        private static readonly string playerNameDefault = "PlayerName";
        private static readonly int playerNameMaxLength = 15;

        /// <summary>
        /// The argument is not used; this method and the two after it return 5 for any input.
        /// </summary>
        public static int GetVisualWheelLevel(int levelTopSpeed)
        {
            return 5;
        }

        public static int GetVisualBodyLevel(int levelHandling)
        {
            return 5;
        }

        public static int GetVisualCoreLevel(int levelEnergy)
        {
            return 5;
        }

        public static string GetEnvironmentShortName(int environment)
        {
            // Any number that matches none of the five environment values falls through to the
            // default text.
            switch (environment)
            {
                case (int)GyroSphereEnvironments.env1:
                    return "Arena 1";
                case (int)GyroSphereEnvironments.env2:
                    return "Arena 2";
                case (int)GyroSphereEnvironments.env3:
                    return "Arena 3";
                case (int)GyroSphereEnvironments.env4:
                    return "Arena 4";
                case (int)GyroSphereEnvironments.env5:
                    return "Arena 5";
                default:
                    return "unknown short name";
            }
        }

        public static string GetEnvironmentFullName(int environment)
        {
            switch (environment)
            {
                case (int)GyroSphereEnvironments.env1:
                    return "Artificial Island";
                case (int)GyroSphereEnvironments.env2:
                    return "New ISS";
                case (int)GyroSphereEnvironments.env3:
                    return "Arctic Station";
                case (int)GyroSphereEnvironments.env4:
                    return "Desert City";
                case (int)GyroSphereEnvironments.env5:
                    return "Mars Colony";
                default:
                    return "unknown full name";
            }
        }

        public static int GetGameTimeDifference(int time1, int time2)
        {
            // Both times are rounded to tens before subtracting, e.g. 1234 and 1216 become 123 and
            // 122, so the result is 10.
            return Mathf.Abs(Mathf.RoundToInt(time1 / 10f) - Mathf.RoundToInt(time2 / 10f)) * 10;
        }

        public static string FormatGameTime(int timeInMilliseconds, bool showZeroTime = false, int hundredsSize = 80)
        {
            if (timeInMilliseconds > 0)
            {
                // Milliseconds become hundredths of a second: 83456 ms rounds to 8346, which gives
                // 1 minute, 23 seconds and 46 hundredths, shown as 1:23.46.
                int convertedTime = Mathf.RoundToInt(timeInMilliseconds / 10f);
                int minutes = convertedTime / 100 / 60;
                int seconds = convertedTime / 100 - (minutes * 60);
                int hundreds = convertedTime % 100;
                // hundredsSize is the percentage used in the rich-text size tag wrapped around the
                // hundredths.
                return string.Format("{0}:{1}<size={2}%>.{3}</size>", minutes, seconds.ToString("00"), hundredsSize, hundreds.ToString("00"));
            }
            else if (showZeroTime)
            {
                return string.Format("0:00<size={0}%>.00</size>", hundredsSize);
            }
            else
            {
                // Zero or negative times show dashes unless showZeroTime asks for a zero clock.
                return "--:--";
            }
        }

        public static string FormatTime(float timeInSeconds, bool alwaysShowHours = false, bool alwaysShowMinutes = false)
        {
            if (timeInSeconds > 0)
            {
                int hours;
                int minutes;
                int seconds;
                int hundreds;
                CaltaLia.TimeUtils.GetIndividualValuesForTime(timeInSeconds, out hours, out minutes, out seconds, out hundreds);

                // Shows only the largest unit present: 3725 s gives "1:02:05", 125 s gives "2:05"
                // and 45 s gives "45"; the flags force the longer forms, and hundredths are never
                // shown.
                if (hours > 0 || alwaysShowHours)
                {
                    return string.Format("{0}:{1}:{2}", hours.ToString(), minutes.ToString("00"), seconds.ToString("00"));
                }
                else if (minutes > 0 || alwaysShowMinutes)
                {
                    return string.Format("{0}:{1}", minutes.ToString(), seconds.ToString("00"));
                }
                else
                {
                    return seconds.ToString();
                }
            }
            else
            {
                // Zero or negative input yields an empty string.
                return string.Empty;
            }
        }

        public static string CheckPlayerName(string currentPlayerName)
        {
            if ((currentPlayerName == null) || (currentPlayerName == string.Empty))
            {
                // Null or empty names fall back to the placeholder default.
                currentPlayerName = playerNameDefault;
            }
            if ((currentPlayerName == playerNameDefault) && Social.localUser.authenticated)
            {
                // Only the placeholder is swapped for the authenticated social user name; a name
                // the player chose is kept.
                currentPlayerName = Social.localUser.userName;
            }
            if (currentPlayerName.Length > playerNameMaxLength)
            {
                // Names longer than 15 characters are cut down to their first 15.
                currentPlayerName = currentPlayerName.Substring(0, playerNameMaxLength);
            }
            return currentPlayerName;
        }
    }

    public class GyroSphereDetails
    {
        private static int detailsCount = 0;
        private static GyroSphereDetails[] details = null;

        private static void InitDetails()
        {
            // The table is built only once; later calls find details set and do nothing.
            if (details == null)
            {
                detailsCount = 7;
                details = new GyroSphereDetails[detailsCount];
                // Lookups index the array by (int)model, so each entry must sit at the slot
                // matching its model's numeric value.
                details[0] = new GyroSphereDetails(GyroSphereModels.none, "NA", null);
                details[1] = new GyroSphereDetails(GyroSphereModels.Hexadrone, "Hexadrone", typeof(VisualHexadroneView));
                details[2] = new GyroSphereDetails(GyroSphereModels.Hornet, "Hornet", typeof(VisualHornetView));
                details[3] = new GyroSphereDetails(GyroSphereModels.Fireball, "Fireball", typeof(VisualFireballView));
                details[4] = new GyroSphereDetails(GyroSphereModels.SpeedRay, "SpeedRay", typeof(VisualSpeedRayView));
                details[5] = new GyroSphereDetails(GyroSphereModels.Evo, "Evo", typeof(VisualEvoView));
                details[6] = new GyroSphereDetails(GyroSphereModels.Nova9, "Nova 9", typeof(VisualNova9View));
            }
        }

        public static string GetName(GyroSphereModels model)
        {
            InitDetails();
            // A model value outside 0–6 makes this index throw IndexOutOfRangeException.
            return details[(int)model].name;
        }

        public static GyroSphereDetails GetDetails(GyroSphereModels model)
        {
            InitDetails();
            return details[(int)model];
        }

        public static GyroSphereDetails GetDetails(string name)
        {
            InitDetails();
            for (int i = 0; i < detailsCount; i++)
            {
                // Exact, case-sensitive match on the display name, so "Nova 9" needs its space;
                // the method returns null when nothing matches.
                if (details[i].name == name)
                    return details[i];
            }
            return null;
        }

        public GyroSphereDetails(GyroSphereModels model, string name, System.Type viewType)
        {
            this.model = model;
            this.name = name;
            // viewType is the view class for the model, and it is null for the none entry.
            this.viewType = viewType;
        }

        /// <summary>
        /// All three properties have private setters, so a details object cannot change after
        /// construction.
        /// </summary>
        public GyroSphereModels model { get; private set; }

        public string name { get; private set; }

        public System.Type viewType { get; private set; }
    }
}
