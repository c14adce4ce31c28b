// Stand-in for the OneSignal Unity SDK (global OneSignal class): the init builder chain and the tags
// sent for this device, kept locally; no notification ever arrives, so none is opened.
using System.Collections.Generic;
using UnityEngine;

public class OSNotificationOpenedResult
{
}

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification,
    }

    private static readonly Dictionary<string, string> s_tags = new Dictionary<string, string>();
    private static NotificationOpened s_notificationOpened;

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;

    public static UnityBuilder StartInit(string appId)
    {
        return new UnityBuilder(appId);
    }

    public static void SendTag(string tagName, string tagValue)
    {
        s_tags[tagName] = tagValue;
        Debug.Log("[OneSignal] Tag " + tagName + "=" + tagValue);
    }

    public class UnityBuilder
    {
        private readonly string m_appId;
        private NotificationOpened m_notificationOpened;

        internal UnityBuilder(string appId)
        {
            m_appId = appId;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            m_notificationOpened = handler;
            return this;
        }

        public void EndInit()
        {
            s_notificationOpened = m_notificationOpened;
            Debug.Log("[OneSignal] Initialized for app " + m_appId);
        }
    }
}
