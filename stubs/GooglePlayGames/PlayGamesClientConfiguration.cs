// Stand-in for Google Play Games plugin's GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool IsRequestingEmail { get; private set; }

        public class Builder
        {
            private bool m_email;

            public Builder RequestEmail()
            {
                m_email = true;
                return this;
            }

            /// <summary>No id token is made here (nothing reads one).</summary>
            public Builder RequestIdToken()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsRequestingEmail = m_email };
            }
        }
    }
}
