// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, static API): there is no remote server,
// so a fetch completes with no values and activating it leaves the defaults in force.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, object> s_defaults = new Dictionary<string, object>();

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            s_defaults.Clear();
            foreach (var pair in defaults)
                s_defaults[pair.Key] = pair.Value;
        }

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            return Task.CompletedTask;
        }

        /// <summary>Nothing was fetched, so nothing is activated: false, and the defaults stay.</summary>
        public static bool ActivateFetched()
        {
            return false;
        }
    }
}
