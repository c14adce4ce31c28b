// Stand-in for Firebase Authentication (Firebase.Auth): sign-in with a custom token completes with the
// user the token names (its "uid" claim when it is a JWT, else an id computed from the token).
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.Auth
{
    public sealed class FirebaseUser
    {
        internal FirebaseUser(string userId, string displayName)
        {
            UserId = userId;
            DisplayName = displayName;
        }

        public string UserId { get; private set; }
        public string DisplayName { get; private set; }
    }

    public sealed class FirebaseAuth
    {
        private static readonly FirebaseAuth s_default = new FirebaseAuth();

        public static FirebaseAuth DefaultInstance
        {
            get { return s_default; }
        }

        public Task<FirebaseUser> SignInWithCustomTokenAsync(string token)
        {
            if (string.IsNullOrEmpty(token))
                return Task.FromException<FirebaseUser>(new ArgumentException("The custom token is empty."));

            string uid = null;
            string name = string.Empty;
            var parts = token.Split('.');
            if (parts.Length == 3)
            {
                try
                {
                    var body = parts[1].Replace('-', '+').Replace('_', '/');
                    body = body.PadRight(body.Length + (4 - body.Length % 4) % 4, '=');
                    var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(body)));
                    uid = (string)claims["uid"];
                    name = (string)claims.SelectToken("claims.displayName") ?? string.Empty;
                }
                catch (Exception)
                {
                    return Task.FromException<FirebaseUser>(new FormatException("The custom token is malformed."));
                }
            }
            if (string.IsNullOrEmpty(uid))
            {
                using (var sha = SHA256.Create())
                {
                    uid = Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(token))).Substring(0, 28).ToLowerInvariant();
                }
            }

            return Task.FromResult(new FirebaseUser(uid, name));
        }
    }
}
