/*
 * Accumulates play statistics. Play time is kept as seconds within the current hour plus a
 * separate count of hours.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerStatistics : IDataSource
{
	private float m_playtimeSec;

	public PlayerStatistics()
	{
	}

	public float TotalPlaytimeSec
	{
		get { return m_playtimeSec; }
		set {
				
			m_playtimeSec = value;

			// Once the seconds pass 3600, they reset to 0 and one hour is added with an event. For
			// example, setting 3601 gives 0 seconds and one more hour, and the extra second is
			// dropped.
			if ( m_playtimeSec > 3600f ) 	// 1시간
			{
				m_playtimeSec = 0f;
				TotalPlayTimeHour++;
				NotifyPropertyChanged(EventIDs.PLAYTIME_HOUR_UPDATED);
			}
		}
	}

	public int PopupPackageIndex { get; set; }
	public int TotalPlayTimeHour { get; set; }
	public int TotalPuzzleCount { get; set; }
	public float TotallDepth { get; set; }
	public int TotalOreCount { get; set; }
    public long TotalGameMoney { get; set; }
    public long TotalRelic { get; set; }
    public long TotalUsePotion { get; set; }
    public int NickNameChangeCount { get; set; }

    /// <summary>
    /// Maps a statistic name to its value; any name other than Gold or OreCount gives 0.
    /// </summary>
    public int GetStatistic(string name) {
        switch (name) {
            case "Gold":
                // Totals above int.MaxValue are reported as int.MaxValue.
                return (int)Math.Min(TotalGameMoney, int.MaxValue);
            case "OreCount":
                return TotalOreCount;
        }
        return 0;
    }
}
