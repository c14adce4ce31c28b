/*
 * Holds a relic's piece count and ownership. Every Count assignment raises a count-changed event,
 * and a count of zero also clears ownership. Every IsOwned assignment raises an updated event,
 * plus an added event when it is set to true, with no check for an unchanged value.
 */
using DataModel;
using DorroNo;
using DorroNo.External;

[System.Serializable]
public class PlayerRelic : IDataSource
{
    static public readonly PlayerRelic Default = new PlayerRelic()
    {
        TID = 1010001,
        Count = 0,
        IsOwned = false,
		FirstReward = false
    };

    public int TID;

	private int m_count;
	public int Count
	{
		get { return m_count; }
		set {
			m_count = value;
			var args = new GameEventArgs();
			args.Add("RelicTID", TID);
			NotifyPropertyChanged(EventIDs.OWEND_RELIC_PIECE_COUNT_CHANGED, args);

			if ( m_count == 0 ) {
				// Going through IsOwned fires its own events, so a zero count raises a count event
				// followed by an updated event.
				IsOwned = false;
			}
		}
	}

    public bool FirstReward { get; set; }

	private bool m_isOwend;
	public bool IsOwned
	{
		get { return m_isOwend; }
		set {
			m_isOwend = value;
			NotifyPropertyChanged(EventIDs.OWEND_RELIC_UPDATED);
			if ( m_isOwend ) {
				NotifyPropertyChanged(EventIDs.OWEND_RELIC_ADDED);
			}
		}
	}
}
