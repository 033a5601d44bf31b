// Stand-in for the ad service (UnityEngine.Advertisements): no ads here, so no placement is ever
// ready and every show fails.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => false;

        public static void Show(string placementId, Action<ShowResult> resultCallback)
        {
            resultCallback(ShowResult.Failed);
        }
    }
}
