/*
 * Holds a quest's TID, level and clear flag. Setting isClear to true raises a clear event with the
 * TID and level every time, even when the quest was already clear.
 */
using DataModel;
using UnityEngine;
using DorroNo;

[System.Serializable]
public class PlayerQuest : IDataSource
{
	static public readonly PlayerQuest Default = new PlayerQuest()
	{
		TID = 2001000,
		Level = 1,
		isClear = false,
	};

	public PlayerQuest()
	{
	}

	public int TID;
	public int Level;
	private bool m_isClear;
	public bool isClear
	{
		get { return m_isClear; }
		set {
			m_isClear = value;
			
			if ( value ) {
				var args = new GameEventArgs();
				args.Add("QuestTID", TID);
				args.Add("Level", Level);
				
				NotifyPropertyChanged(EventIDs.QUEST_CLEAR, args);
			}
		}
	}

	public bool ClearMaxQuest(){

		var service = XGameApp.FindService<DataService>();
		var data	= service.Find<QuestData>(TID);

		// True once Level reaches the quest data's MaxLevel; for example, MaxLevel 10 with Level
		// 10 gives true.
		return data.MaxLevel <= Level;
	}
}
