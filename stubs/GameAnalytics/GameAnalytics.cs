// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK): error events are written to the log.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAErrorSeverity
    {
        Warning,
        Error,
    }

    public class GameAnalytics
    {
        public static void NewErrorEvent(GAErrorSeverity severity, string message)
        {
            Debug.Log("[GameAnalytics] " + severity + ": " + message);
        }
    }
}
