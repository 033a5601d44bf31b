/*
 * Supplies the current time, which can be switched to a simulated clock, and turns second counts
 * into their parts and clock strings. SplitSeconds rounds the input first;
 * GetIndividualValuesForTime builds on it to add hours, and GetTimeString formats those parts. The
 * remaining-time and passed-time helpers compare a DateTime stored in binary form against
 * CurrentTime.
 */
using System;
using UnityEngine;

namespace CaltaLia
{
    public static class TimeUtils
    {
        public static DateTime CurrentTime
        {
            get
            {
                // While TimeHack.active is set, every caller of CurrentTime here, including the
                // remaining-time and passed-time helpers, sees TimeHack.SimulatedNow instead of
                // the UTC time.
                if (TimeHack.active)
                {
                    return TimeHack.SimulatedNow;
                }
                else
                {
                    return DateTime.UtcNow;
                }
            }
        }

        public static void SplitSeconds(float timeInSeconds, out int minutes, out int seconds, out int hundreds)
        {
            // Example: 65.456 rounds to 65.46, which gives 1 minute, 5 seconds and 46 hundredths.
            timeInSeconds = timeInSeconds.Round_();
            minutes = Mathf.FloorToInt(timeInSeconds) / 60;
            seconds = Mathf.FloorToInt(timeInSeconds) % 60;
            hundreds = Mathf.RoundToInt((timeInSeconds - (int)timeInSeconds) * 100);
        }

        public static void GetIndividualValuesForTime(float timeInSeconds, out int hours, out int minutes, out int seconds,
            out int hundreds)
        {
            SplitSeconds(timeInSeconds, out minutes, out seconds, out hundreds);
            // Example: 3725 s gives 62 minutes from SplitSeconds, so hours = (62 − 2) / 60 = 1 and
            // minutes then becomes 2.
            hours = (minutes - (minutes % 60)) / 60;
            minutes %= 60;
        }

        public static string GetHundreds(float timeInSeconds)
        {
            timeInSeconds = timeInSeconds.Round_();
            return Mathf.RoundToInt((timeInSeconds - (int)timeInSeconds) * 100).ToString("D2");
        }

        public static string GetTimeString(float timeInSeconds, bool includeHours = false, bool includeHundreds = false, bool minutesWithTwoZeros = true)
        {
            var timeLeftText = string.Empty;
            int minutes;
            int seconds;
            int hundreds;
            int hours;
            GetIndividualValuesForTime(timeInSeconds, out hours, out minutes, out seconds, out hundreds);
            if (includeHours)
            {
                timeLeftText = hours.ToString("D") + ":";
            }
            // D2 pads the minutes to two digits and D1 does not; with hours shown, 3725 s gives
            // "1:02:05".
            timeLeftText += minutes.ToString(minutesWithTwoZeros ? "D2" : "D1") + ":" + seconds.ToString("D2");
            if (includeHundreds)
            {
                timeLeftText += "." + hundreds.ToString("D2");
            }
            return timeLeftText;
        }

        public static float GetRemainingTimeInSeconds(long binaryLongTime)
        {
            // Positive while the stored time is still ahead of CurrentTime, and negative once it
            // has passed.
            return (float)(DateTime.FromBinary(binaryLongTime) - CurrentTime).TotalSeconds;
        }

        public static float GetPassedTimeInSeconds(long binaryLongTime)
        {
            // The mirror of GetRemainingTimeInSeconds: negative while the stored time still lies
            // in the future.
            return (float)(CurrentTime - DateTime.FromBinary(binaryLongTime)).TotalSeconds;
        }
    }
}
