// Stand-in for the OneSignal Unity SDK (global OneSignal class): the init builder chain and the tags
// sent for this device, written to the log; no notification ever arrives, so none is opened.
using UnityEngine;

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        Notification,
    }

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; }

    public static UnityBuilder StartInit(string appId)
    {
        return new UnityBuilder(appId);
    }

    public static void SendTag(string tagName, string tagValue)
    {
        Debug.Log("[OneSignal] Tag " + tagName + "=" + tagValue);
    }

    public class UnityBuilder
    {
        private readonly string m_appId;

        internal UnityBuilder(string appId)
        {
            m_appId = appId;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            return this;
        }

        public void EndInit()
        {
            Debug.Log("[OneSignal] Initialized for app " + m_appId);
        }
    }
}
