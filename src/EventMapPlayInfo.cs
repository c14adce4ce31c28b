/*
 * Holds the player's event-map state as deserialized from JSON: entry and reset timestamps, play
 * count, points and the TIDs of limited rewards already taken. A static price table turns a play
 * count into the cost of the next entry. GetPlayCount derives today's count from the timestamps
 * and may set Count to 0 along the way.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using PlayFab.Json;
using DorroNo.External;

public class EventMapPlayInfo
{
    /// <summary>
    /// Indexed by the number of entries already made; the first three are free, and int.MaxValue at
    /// the end marks that no further entry is possible.
    /// </summary>
    private static readonly int[] kEnterPrices = { 0, 0, 0, 10, 20, 40, 70, 100, int.MaxValue };

    private List<int> m_limitedRewarded = new List<int>();

    public static EventMapPlayInfo FromJson(string json)
    {
        return JsonConvert.DeserializeObject<EventMapPlayInfo>(json);
    }

    /// <summary>
    /// A blank state with both timestamps at DateTime.MinValue and Count set to -1.
    /// </summary>
    public static EventMapPlayInfo Default()
    {
        var info = new EventMapPlayInfo()
        {
            EnterLast = DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ssZ"),
            Reset = DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ssZ"),
            Count = -1,
            Point = 0,
        };

        return info;

    }

    public static int GetNextEnterPrice(int prevEnterCount)
    {
        // Out-of-range counts are clamped, so -1 reads index 0 (free) and any count of 8 or more
        // reads the last entry.
        int i = Mathf.Clamp(prevEnterCount, 0, kEnterPrices.Length - 1);
        return kEnterPrices[i];
    }

    public List<int> LimitedRewarded
    {
        get { return m_limitedRewarded; }
        set { m_limitedRewarded = value; }
    }
    public string Version { get; set; }
    public string RoomId { get; set; }
    public string EnterLast { get; set; }
    public string Reset { get; set; }
    public int Point { get; set; }
    public int Count { get; set; }
    public int Total { get; set; }

    public DateTime GetLocalEnterLast()
    {
        if (String.IsNullOrEmpty(EnterLast))
            EnterLast = DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ssZ");

        return DateTime.Parse(EnterLast).ToLocalTime();
    }

    public DateTime GetLocalResetTime()
    {
        if (String.IsNullOrEmpty(Reset))
            Reset = DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ssZ");

        return DateTime.Parse(Reset).ToLocalTime();
    }

    /// <summary>
    /// Returns 0 when a day has passed since the last entry. If the reset time has passed, it sets
    /// Count to 0 on this object, so later reads of Count also see 0.
    /// </summary>
    public int GetPlayCount()
    {
        // 24시간 지났으면 0
        if (DateTime.Now >= GetLocalEnterLast().AddHours(24))
            return 0;

        // 리셋 지났으면 0
        if (DateTime.Now >= GetLocalResetTime())
            Count = 0;

        return Count;
    }
}
