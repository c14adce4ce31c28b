/*
 * Creates login platforms and waits on them from coroutines. CreatePlatform maps each
 * LoginPlatform value to a new instance. StartLogin runs a platform's login inside a coroutine and
 * suspends until the platform's callback fires; it discards the success flag.
 */
using System.Collections;
using UnityEngine;

namespace DorroNo.External
{
    public class LoginService
    {
        public static ILoginPlatform CreatePlatform(LoginPlatform platform)
        {
            switch (platform)
            {
                case LoginPlatform.Facebook:
                    return new FacebookLogin();

                case LoginPlatform.Twitter:
                    return new TwitterLogin();

                case LoginPlatform.GooglePlay:
                    return new GooglePlayLogin();

                case LoginPlatform.Legacy:
                    return new LegacyLogin();

                case LoginPlatform.LocalGuest:
                    return new GuestLogin();

                // An unmatched value logs an error and yields null, which callers have to check.
                default:
                    Log.Error("Login platform is not defined.");
                    return null;
            }
        }

        public static IEnumerator StartLogin(ILoginPlatform platform)
        {
            var keepWait = true;
            platform.StartLogin(success =>
            {
                // Only completion matters here; the success value is ignored.
                keepWait = false;
            });

            // If the platform never invokes its callback, this coroutine waits indefinitely.
            yield return new WaitWhile(() => keepWait);
        }
    }
}
