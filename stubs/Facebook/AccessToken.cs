// Stand-in for the Facebook SDK's AccessToken: the token of the local identity's session.
using System.Collections.Generic;
using StandIn.Sdk;

namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(LocalIdentity identity, List<string> permissions)
        {
            Identity = identity;
            Permissions = permissions;
            UserId = identity.Digits(16);
            // The token names the user it was issued to, so a server stand-in can tell who signs in.
            TokenString = "local-facebook-token:" + UserId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        internal string UserId { get; private set; }
        internal LocalIdentity Identity { get; private set; }
        internal List<string> Permissions { get; private set; }
    }
}
