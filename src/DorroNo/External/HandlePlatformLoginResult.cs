namespace DorroNo.External
{
    /// <summary>
    /// Called once by ILoginPlatform.StartLogin with the outcome of the sign-in.
    /// </summary>
    public delegate void HandlePlatformLoginResult(bool success);
}
