namespace DorroNo.External
{
    /// <summary>
    /// Stored as an int in the Cookie key "LoginPlatformType" (and in the old PlayerPrefs key), so
    /// the order fixes the saved numbers; -1 there means no saved login.
    /// Reserved is the legacy guest: PlayFabLogin.LoginWithDeviceId(legacyGuest) asks
    /// LoginService.CreatePlatform for it, whose switch only knows Legacy, and LoginHelper counts it
    /// as a guest; so it shares Legacy's value.
    /// </summary>
    public enum LoginPlatform
    {
        Legacy,
        LocalGuest,
        Facebook,
        GooglePlay,
        Twitter,
        Reserved = Legacy,
    }
}
