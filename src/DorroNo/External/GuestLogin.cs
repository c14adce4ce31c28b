/*
 * Two guest logins that need no account: each builds a PlatformUser whose only set field is a
 * device identifier and reports success at once. LegacyLogin takes the id from
 * XGameApp.DeviceUniqueIdentifier and GuestLogin from Unity's SystemInfo.deviceUniqueIdentifier.
 * Both report IsLoggedIn as true even before StartLogin runs.
 */
using PlayFab;
using UnityEngine;

namespace DorroNo.External
{
    public class LegacyLogin : ILoginPlatform
    {
        public string PlatformName => "Guest";

        public bool IsLoggedIn => true;

        /// <summary>
        /// Stays null until StartLogin runs, so User is null before the first call.
        /// </summary>
        private PlatformUser m_guestUser;

        public PlatformUser User => m_guestUser;

        public void StartLogin(HandlePlatformLoginResult callback)
        {
            m_guestUser = new PlatformUser
            {
                Email = null,
                Id = XGameApp.DeviceUniqueIdentifier,
                PictureUrl = null,
                UserName = null,
            };
            // Success is reported synchronously, before StartLogin returns.
            callback.Invoke(true);
        }
    }

    public class GuestLogin : ILoginPlatform
    {
        public string PlatformName => "LocalGuest";

        public bool IsLoggedIn => true;

        private PlatformUser m_guestUser;

        public PlatformUser User => m_guestUser;

        public void StartLogin(HandlePlatformLoginResult callback)
        {
            m_guestUser = new PlatformUser
            {
                Email = null,
                Id = SystemInfo.deviceUniqueIdentifier,
                PictureUrl = null,
                UserName = null,
            };
            callback.Invoke(true);
        }
    }
}
