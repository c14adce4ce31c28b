/*
 * Logs in through Twitter Kit and caches the session's id, user name and email in Cookie storage
 * so later logins can skip the SDK. When a cached id exists, StartLogin succeeds at once.
 * Otherwise it initializes Twitter Kit once per process, opens the login flow, stores id and name,
 * then requests the email and saves all three before reporting success. RequestEmail always
 * answers with a string, which is empty when there is no session or the request fails.
 */
using System;
using TwitterKit.Unity;

namespace DorroNo.External
{
    public class TwitterLogin : ILoginPlatform
    {
        /// <summary>
        /// Static, so Twitter.Init runs once however many instances are created.
        /// </summary>
        private static bool mInited = false;

        private PlatformUser m_user = new PlatformUser();

        private static void InitializePlatform()
        {
            if (mInited) return;

            Twitter.Init();
            mInited = true;
        }

        public bool IsLoggedIn { get; private set; } = false;
        public PlatformUser User => m_user;

        public string PlatformName => "Twitter";

        public void StartLogin(HandlePlatformLoginResult callback)
        {
            // Cached values load first; missing entries become empty strings.
            m_user.Id = Cookie.GetString("TwitterSessionId", string.Empty);
            m_user.UserName = Cookie.GetString("TwitterSessionUserName", string.Empty);
            m_user.Email = Cookie.GetString("TwitterSessionEmail", string.Empty);
            // Only the cached id decides whether the SDK is skipped; name and email may still be
            // empty.
            if (!string.IsNullOrEmpty(m_user.Id) && m_user.Id.Length > 0)
            {
                IsLoggedIn = true;
                callback.Invoke(true);
                return;
            }

            InitializePlatform();
            IsLoggedIn = false;
            Twitter.LogIn(session =>
            {
                m_user.Id = session.id.ToString();
                m_user.UserName = session.userName;
                Cookie.SetString("TwitterSessionId", m_user.Id);
                Cookie.SetString("TwitterSessionUserName", m_user.UserName);

                // The email step always ends in success, so an empty email is stored too and later
                // runs count the user as logged in without one.
                RequestEmail(email =>
                {
                    m_user.Email = email;
                    IsLoggedIn = true;
                    Cookie.SetString("TwitterSessionEmail", m_user.Email);
                    // Save is called only after all three values are set.
                    Cookie.Save();
                    callback.Invoke(true);
                });
            }, error =>
            {
                PrintError(error);
                // IsLoggedIn stays false from the reset before the login flow.
                callback.Invoke(false);
            });
        }

        private void PrintError(ApiError error)
        {
            Log.Warning($"code={error.code} msg={error.message}");
        }

        private void RequestEmail(Action<string> callback)
        {
            var session = Twitter.Session;
            if (session == null)
            {
                // Without a session the answer is an empty string rather than a failure.
                callback.Invoke(string.Empty);
                return;
            }

            Twitter.RequestEmail(session, email =>
            {
                callback.Invoke(email);
            }, error =>
            {
                PrintError(error);
                callback.Invoke(string.Empty);
            });
        }
    }
}
