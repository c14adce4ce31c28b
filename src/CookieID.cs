/*
 * Holds string key constants, each value spelled exactly like its constant name, so keys and
 * identifiers always match.
 */
using UnityEngine;

public static class CookieID
{
    public const string TwitterSessionId = "TwitterSessionId";
    public const string TwitterSessionUserName = "TwitterSessionUserName";
    public const string TwitterSessionEmail = "TwitterSessionEmail";

    //Login Platform
    public const string LoginPlatformType = "LoginPlatformType";
}
