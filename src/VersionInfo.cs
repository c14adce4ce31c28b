/*
 * Holds server-provided version and maintenance settings behind a replaceable static instance.
 * IsMaintenance checks the maintenance window against the current UTC time, unless the device is
 * on the whitelist. NeedStoreUpdate compares the forced version with the app's version number. The
 * LocalizedText types pick text by the current Localization.language.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorroNo;

public class VersionInfo
{
    public static VersionInfo Instance
    {
        get
        {
            return mInstance;
        }
        set
        {
            mInstance = null;
            mInstance = value;
        }
    }

    /// <summary>
    /// Starts with an empty instance, so Instance is non-null before any server data is assigned.
    /// </summary>
    private static VersionInfo mInstance = new VersionInfo();

    public int ForceUpdateVersionAOS
    {
        get; set;
    }
    public int ForceUpdateVersionIOS
    {
        get; set;
    }

    public MaintenanceInfo Maintenance
    {
        get; set;
    }

    public bool IsMaintenance()
    {
        if (Maintenance == null)
        {
            return false;
        }

        if (Maintenance.IsWhiteListUser())
        {
            return false;
        }

        // Both ends are inclusive, so the exact Began and Ended instants count as maintenance.
        if (DateTime.UtcNow >= Maintenance.Began && DateTime.UtcNow <= Maintenance.Ended)
        {
            return true;
        }

        return false;
    }

    public int GetForceUpdateVersion()
    {
        // Always returns the AOS value; the IOS value is not read here.
        return ForceUpdateVersionAOS;
    }

    public bool NeedStoreUpdate()
    {
        int force = GetForceUpdateVersion();
        // Requires Application.version to be a plain integer string, because int.Parse throws on
        // text like "1.2". For example, force 12 against current 11 returns true.
        int current = int.Parse(Application.version);
        return force > current;
    }
}

public class LoginMessage
{
    public LocalizedText IOS
    {
        get; set;
    }
    public LocalizedText AOS
    {
        get; set;
    }

    public string GetCurrentLanguageText()
    {
        // Only the AOS text is consulted; null means no message.
        if (AOS != null)
        {
            return AOS.GetCurrentLanguageText();
        }
        return null;
    }
}

public class LocalizedText
{
    public string Kr
    {
        get; set;
    }
    public string Us
    {
        get; set;
    }
    public string Jp
    {
        get; set;
    }

    public string GetCurrentLanguageText()
    {
        if (Localization.language == "Kr")
        {
            return Kr;
        }
        if (Localization.language == "Jp")
        {
            return Jp;
        }
        // Any language other than Kr or Jp falls back to the Us text.
        return Us;
    }
}

public class MaintenanceInfo
{
    public DateTime Began
    {
        get;
        set;
    }
    public DateTime Ended
    {
        get;
        set;
    }
    public LocalizedText Message
    {
        get;
        set;
    }

    public List<string> WhiteList
    {
        get;
        set;
    }

    public bool IsWhiteListUser()
    {
        if (WhiteList != null)
        {
            foreach (string uid in WhiteList)
            {
                // Matches the device's unique identifier exactly; a null list means nobody is
                // whitelisted.
                if (uid == XGameApp.DeviceUniqueIdentifier)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
