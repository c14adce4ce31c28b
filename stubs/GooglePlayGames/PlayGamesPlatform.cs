// Stand-in for the Google Play Games plugin (GooglePlayGames.PlayGamesPlatform, PlayGamesLocalUser):
// Activate makes it the active Social platform; sign-in succeeds with the local identity of this machine.
using System;
using GooglePlayGames.BasicApi;
using StandIn.Sdk;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesClientConfiguration s_configuration = new PlayGamesClientConfiguration.Builder().Build();
        private static PlayGamesPlatform s_instance;

        private readonly PlayGamesLocalUser m_localUser;

        private PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            m_localUser = new PlayGamesLocalUser(configuration);
        }

        public static bool DebugLogEnabled { get; set; }

        internal static PlayGamesPlatform Instance
        {
            get
            {
                if (s_instance == null) s_instance = new PlayGamesPlatform(s_configuration);
                return s_instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            s_configuration = configuration;
            s_instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return m_localUser; }
        }
    }

    public class PlayGamesLocalUser : ILocalUser
    {
        private readonly PlayGamesClientConfiguration m_configuration;

        internal PlayGamesLocalUser(PlayGamesClientConfiguration configuration)
        {
            m_configuration = configuration;
        }

        public bool authenticated { get; private set; }
        public string id { get; private set; } = string.Empty;
        public string userName { get; private set; } = string.Empty;
        /// <summary>Filled only when the configuration requested the e-mail.</summary>
        public string Email { get; private set; } = string.Empty;
        public string AvatarURL { get; private set; } = string.Empty;

        public void Authenticate(Action<bool> callback)
        {
            SdkUpdater.NextFrame(() =>
            {
                var identity = LocalIdentity.For("GooglePlay");
                id = "g" + identity.Digits(20);
                userName = identity.Name;
                Email = m_configuration.IsRequestingEmail ? identity.Email : string.Empty;
                AvatarURL = identity.AvatarUrl;
                authenticated = true;
                if (PlayGamesPlatform.DebugLogEnabled) Debug.Log("[Play Games] Signed in as " + id);
                if (callback != null) callback(true);
            });
        }
    }
}
