using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Named UTC time stamps kept in PlayerPrefs under the key itself. A key with no record counts as
/// over any span, so the first check after install passes.
/// </summary>
public static class UtcTimeTable
{
    public static void RecordTime(string key, DateTime? time = null)
    {
        DateTime utc = time.HasValue ? time.Value.ToUniversalTime() : DateTime.UtcNow;
        PlayerPrefs.SetString(key, utc.ToString("o", CultureInfo.InvariantCulture));
    }

    public static DateTime? FindRecordedTime(string key)
    {
        DateTime time;
        if (DateTime.TryParse(PlayerPrefs.GetString(key, null), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time))
        {
            return time.ToUniversalTime();
        }
        return null;
    }

    public static void RemoveTime(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    public static bool IsTimeOverHour(string key, double hours)
    {
        return IsTimeOver(key, TimeSpan.FromHours(hours));
    }

    public static bool IsTimeOverMinutes(string key, double minutes)
    {
        return IsTimeOver(key, TimeSpan.FromMinutes(minutes));
    }

    public static bool IsTimeOverSeconds(string key, double seconds)
    {
        return IsTimeOver(key, TimeSpan.FromSeconds(seconds));
    }

    /// <summary>
    /// Whole seconds since the recorded time, 0 when there is none.
    /// </summary>
    public static int GetPassedSaveSeconds(string key)
    {
        DateTime? recorded = FindRecordedTime(key);
        if (!recorded.HasValue)
        {
            return 0;
        }
        return (int)(DateTime.UtcNow - recorded.Value).TotalSeconds;
    }

    private static bool IsTimeOver(string key, TimeSpan span)
    {
        DateTime? recorded = FindRecordedTime(key);
        return !recorded.HasValue || DateTime.UtcNow - recorded.Value >= span;
    }
}
