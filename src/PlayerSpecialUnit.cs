/*
 * Holds a special unit's level, exchange flag, state and mission type. Every setter except
 * MissionType raises an event on each assignment, even when the value is unchanged. The exchange
 * and state events carry the unit TID, and the state event also carries the new state.
 */
using DataModel;
using DorroNo;
using DorroNo.External;
using UnityEngine;

[System.Serializable]
public class PlayerSpecialUnit : IDataSource
{
	public int TID;
	private int m_level;
	public int Level
	{
		get { return m_level; }
		set {
			m_level = value;

			NotifyPropertyChanged(EventIDs.UNIT_LEVEL_CHANGED);
		}
	}

	private bool	m_isExchanged;
	public bool IsExchanged
	{
		get { return m_isExchanged; }
		set {
			m_isExchanged = value;
			
			var args = new GameEventArgs();
			args.Add("UnitTID", TID);

			NotifyPropertyChanged(EventIDs.UNIT_EXCHANGED, args);
		}
	}

	private int m_state;
	public int State
	{
		get { return m_state; }
		set {
			m_state = value;

			var args = new GameEventArgs();
			args.Add("UnitTID", TID);
			args.Add("State", value);

			NotifyPropertyChanged(EventIDs.UNIT_STATE_CHANGED, args);
		}
	}

	private int m_missionType;
	public int MissionType {
		get {return m_missionType;}
		set {m_missionType = value;}
	}
}
