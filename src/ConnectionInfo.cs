using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using DorroNo;
using DorroNo.External;

/// <summary>
/// Which platform and device the player last signed in with. PlayFabLogin writes it to the public
/// user data after each login; PlayFabHeartbeat reads it back to notice a sign-in elsewhere.
/// </summary>
public class ConnectionInfo
{
    private const string kLoginPlatform = "LoginPlatform";
    private const string kLoginPlatformId = "LoginPlatformId";
    private const string kLoginDeviceId = "LoginDeviceId";
    private const string kLoginDeviceOS = "LoginDeviceOS";

    /// <summary>
    /// This session's connection; set by SetLoginConnection.
    /// </summary>
    public static ConnectionInfo LoginConnection { get; private set; }

    public LoginPlatform LoginPlatform { get; private set; }
    public string LoginPlatformId { get; private set; }
    public string LoginDeviceId { get; private set; }
    public string LoginDeviceOS { get; private set; }

    public static void SetLoginConnection(ILoginPlatform platform)
    {
        LoginConnection = new ConnectionInfo
        {
            LoginPlatform = GetLoginPlatform(platform),
            LoginPlatformId = platform.User.Id,
            LoginDeviceId = XGameApp.DeviceUniqueIdentifier,
            LoginDeviceOS = SystemInfo.operatingSystem,
        };
    }

    private static LoginPlatform GetLoginPlatform(ILoginPlatform platform)
    {
        if (platform is FacebookLogin) return LoginPlatform.Facebook;
        if (platform is TwitterLogin) return LoginPlatform.Twitter;
        if (platform is GooglePlayLogin) return LoginPlatform.GooglePlay;
        if (platform is GuestLogin) return LoginPlatform.LocalGuest;
        return LoginPlatform.Legacy;
    }

    /// <summary>
    /// Writes the four keys into a user data update.
    /// </summary>
    public void ToFill(Dictionary<string, string> userData)
    {
        userData[kLoginPlatform] = LoginPlatform.ToString();
        userData[kLoginPlatformId] = LoginPlatformId;
        userData[kLoginDeviceId] = LoginDeviceId;
        userData[kLoginDeviceOS] = LoginDeviceOS;
    }

    /// <summary>
    /// Reads back the platform that ToFill stored (the one key the heartbeat compares); a missing
    /// key leaves it Legacy.
    /// </summary>
    public static ConnectionInfo CreateFrom(Dictionary<string, UserDataRecord> data)
    {
        var info = new ConnectionInfo();
        UserDataRecord record;
        LoginPlatform platform;
        if (data.TryGetValue(kLoginPlatform, out record) && Enum.TryParse(record.Value, out platform))
            info.LoginPlatform = platform;
        return info;
    }
}
