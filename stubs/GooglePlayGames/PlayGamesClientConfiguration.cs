// Stand-in for Google Play Games plugin's GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool IsRequestingEmail { get; private set; }
        internal bool IsRequestingIdToken { get; private set; }

        public class Builder
        {
            private bool m_email;
            private bool m_idToken;

            public Builder RequestEmail()
            {
                m_email = true;
                return this;
            }

            public Builder RequestIdToken()
            {
                m_idToken = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingEmail = m_email, IsRequestingIdToken = m_idToken };
            }
        }
    }
}
