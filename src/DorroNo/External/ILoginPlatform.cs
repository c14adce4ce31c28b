namespace DorroNo.External
{
    /// <summary>
    /// One sign-in platform (Facebook, Twitter, Google Play, guests). User is filled once
    /// StartLogin has called back with success.
    /// </summary>
    public interface ILoginPlatform
    {
        bool IsLoggedIn { get; }
        PlatformUser User { get; }
        string PlatformName { get; }

        void StartLogin(HandlePlatformLoginResult callback);
    }
}
