// Stand-in for the Unity engine's social API: UnityEngine.SocialPlatforms.ILocalUser and
// ISocialPlatform, and UnityEngine.Social. A sign-in SDK's stand-in (Google Play Games) sets
// Social.Active; until then the platform is the player's own, which cannot sign in on Android.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class NoPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
        }
        static ISocialPlatform s_active;

        public static ISocialPlatform Active { get { return s_active ?? (s_active = new NoPlatform()); } set { s_active = value; } }
        public static ILocalUser localUser { get { return Active.localUser; } }
        internal static void Reset() { s_active = null; }
    }
}
