// Stand-ins for the engine's platform services (no engine is served here): the sign-in service
// (never signed in), the UI event system and the analytics service (it logs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        private sealed class LocalUser : ILocalUser
        {
            /// <summary>
            /// Fixed here; Unity's local user becomes authenticated after a successful Authenticate
            /// call.
            /// </summary>
            public bool authenticated => false;
            public string userName => string.Empty;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable()
        {
            if (current == null)
            {
                current = this;
            }
        }

        private void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        /// <summary>
        /// Only logs the event and returns Ok; Unity's sends it to the Analytics service and can
        /// return other results.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? string.Empty : " " + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value));
            Debug.Log("Analytics: " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}
