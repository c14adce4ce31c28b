/*
 * Signs in through Google Play Games via Unity's Social API and copies the signed-in player's id,
 * email, avatar URL and name into a PlatformUser. Before each Authenticate call the Play Games
 * platform is configured and activated, once per process, behind a static flag shared by every
 * instance. IsLoggedIn mirrors the result of the last authentication.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace DorroNo.External
{
    public class GooglePlayLogin : ILoginPlatform
    {
        /// <summary>
        /// Static, so creating several GooglePlayLogin instances still activates the platform only
        /// once.
        /// </summary>
        private static bool mInited = false;

        private PlatformUser m_user = new PlatformUser();

        public bool IsLoggedIn { get; private set; } = false;
        public PlatformUser User => m_user;

        public string PlatformName => "GooglePlay";

        private static void InitializePlatform()
        {
            if (mInited) return;

            // The configuration requests email and an ID token on top of the basic sign-in.
            var config = new PlayGamesClientConfiguration.Builder()
                .RequestEmail()
                .RequestIdToken()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            PlayGamesPlatform.DebugLogEnabled = false;
            PlayGamesPlatform.Activate();

            mInited = true;
        }

        public void StartLogin(HandlePlatformLoginResult callback)
        {
            InitializePlatform();
            // Reset before authenticating so a failed attempt leaves IsLoggedIn false.
            IsLoggedIn = false;

            Social.localUser.Authenticate(success =>
            {
                IsLoggedIn = success;
                if (success)
                {
                    // Activate made Play Games the active Social platform, so localUser is a
                    // PlayGamesLocalUser here.
                    var user = (PlayGamesLocalUser)Social.localUser;
                    m_user.Id = user.id;
                    m_user.Email = user.Email;
                    m_user.PictureUrl = user.AvatarURL;
                    m_user.UserName = user.userName;
                    callback.Invoke(true);
                }
                else
                {
                    callback.Invoke(false);
                }
            });
        }
    }
}
