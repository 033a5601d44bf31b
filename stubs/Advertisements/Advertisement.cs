// Stand-in for the ad service (UnityEngine.Advertisements): no ads here; a placement is ready only
// when a test's own call says so.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public static class Advertisement
    {
        private static readonly HashSet<string> ready = new HashSet<string>();

        static Advertisement()
        {
            Engine.resetting += ready.Clear;
        }

        /// <summary>Stand-in-only: makes one ad ready (or not) for the placement.</summary>
        public static void SetReady(string placementId, bool isReady)
        {
            if (isReady)
            {
                ready.Add(placementId);
            }
            else
            {
                ready.Remove(placementId);
            }
        }

        public static bool IsReady(string placementId) => ready.Contains(placementId);

        /// <summary>Showing uses the ready ad up; with none ready the show fails.</summary>
        public static void Show(string placementId, Action<ShowResult> resultCallback)
        {
            resultCallback(ready.Remove(placementId) ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
