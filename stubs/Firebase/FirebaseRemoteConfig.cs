// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, static API): there is no remote server,
// so a fetch completes with no values and there is nothing to activate.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        /// <summary>Nothing reads a value here, so the defaults are not kept.</summary>
        public static void SetDefaults(IDictionary<string, object> defaults)
        {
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
