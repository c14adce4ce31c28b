// Stand-in for Twitter Kit for Unity (TwitterKit.Unity.Twitter): login succeeds with the local identity
// of this machine, the session and the e-mail request answer that identity.
using System;
using StandIn.Sdk;

namespace TwitterKit.Unity
{
    public class TwitterSession
    {
        public long id { get; internal set; }
        public string userName { get; internal set; }
        internal string email;
    }

    public class ApiError
    {
        public int code { get; internal set; }
        public string message { get; internal set; }
    }

    public static class Twitter
    {
        private static bool s_initialized;

        public static TwitterSession Session { get; private set; }

        public static void Init()
        {
            s_initialized = true;
        }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            SdkUpdater.NextFrame(() =>
            {
                if (!s_initialized)
                {
                    if (failureCallback != null) failureCallback(new ApiError { code = -1, message = "Twitter Kit is not initialized; call Twitter.Init first." });
                    return;
                }

                var identity = LocalIdentity.For("Twitter");
                Session = new TwitterSession
                {
                    id = long.Parse(identity.Digits(18)),
                    userName = identity.Name,
                    email = identity.Email,
                };
                if (successCallback != null) successCallback(Session);
            });
        }

        public static void RequestEmail(TwitterSession session, Action<string> successCallback, Action<ApiError> failureCallback)
        {
            SdkUpdater.NextFrame(() =>
            {
                if (session == null || session != Session)
                {
                    if (failureCallback != null) failureCallback(new ApiError { code = 89, message = "Invalid or expired session." });
                    return;
                }
                if (successCallback != null) successCallback(session.email);
            });
        }
    }
}
