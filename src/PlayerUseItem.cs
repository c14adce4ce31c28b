/*
 * Tracks counts of four consumable items, each keyed by a numeric item TID, and lets callers add
 * to, test or consume them. Add, Empty and Use repeat the same switch over the same four TIDs, so
 * a new item needs a case in all three. Each count change raises ITEM_UPDATE with the TID and the
 * new count. Use also raises an item-specific event and logs a player_use_item event.
 */
using DorroNo;
using DorroNo.Cipher;
using System;
using UnityEngine;

[Serializable]
public class PlayerUseItem : IDataSource
{
	/// <summary>
	/// Counts are held in Int32x wrappers and read through Value; the private setters assign a
	/// plain int, which depends on a conversion Int32x defines.
	/// </summary>
	Int32x m_feverPotionCount = new Int32x();
	Int32x m_dynamiteCount = new Int32x();
	Int32x m_candyCount = new Int32x();
	Int32x m_videoAdSkipTicketCount = new Int32x();

	public int FeverPotionCount { get { return m_feverPotionCount.Value; } private set { m_feverPotionCount = value; } }
	public int DynamiteCount { get { return m_dynamiteCount.Value; } private set { m_dynamiteCount = value; } }
	public int CandyCount { get { return m_candyCount.Value; } private set { m_candyCount = value; } }
	public int VideoAdSkipTicketCount { get { return m_videoAdSkipTicketCount.Value; } private set { m_videoAdSkipTicketCount = value; } }

	/// <summary>
	/// Resets each count to zero through its setter, replacing the wrapper made by the field
	/// initialiser.
	/// </summary>
	public PlayerUseItem()
	{
		FeverPotionCount = 0;
		DynamiteCount = 0;
		CandyCount = 0;
		VideoAdSkipTicketCount = 0;
	}

	/// <summary>
	/// The count is added exactly as given, e.g. CandyCount 2 and Add(1003, 3) gives 5, and
	/// ITEM_UPDATE reports 5. An unknown TID logs an error and changes nothing.
	/// </summary>
	public void Add(int tid, int count)
	{
		switch (tid)
		{
			case 1005:
				VideoAdSkipTicketCount += count;
				NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1005 }, { "Count", VideoAdSkipTicketCount } });
				break;
			case 1003:
				CandyCount += count;
				NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1003 }, { "Count", CandyCount } });
				break;
			case 1002:
				DynamiteCount += count;
				NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1002 }, { "Count", DynamiteCount } });
				break;
			case 1001:
				FeverPotionCount += count;
				NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1001 }, { "Count", FeverPotionCount } });
				break;
			default:
				Log.Error("Unknown item tid ({0})", tid);
				break;
		}
	}

	/// <summary>
	/// Zero or negative counts as empty; an unknown TID logs an error and reports empty.
	/// </summary>
	public bool Empty(int tid)
	{
		switch (tid)
		{
			case 1005:
				return VideoAdSkipTicketCount <= 0;
			case 1003:
				return CandyCount <= 0;
			case 1002:
				return DynamiteCount <= 0;
			case 1001:
				return FeverPotionCount <= 0;
			default:
				Log.Error("Unknown item tid ({0})", tid);
				return true;
		}
	}

	/// <summary>
	/// Decrements only a positive count, then raises the item event, then ITEM_UPDATE, then logs
	/// the remaining count. E.g. DynamiteCount 1 returns true and leaves 0; a second call returns
	/// false and raises no events.
	/// </summary>
	public bool Use(int tid)
	{
		switch (tid)
		{
			case 1005:
				if (VideoAdSkipTicketCount > 0)
				{
					VideoAdSkipTicketCount--;
					NotifyPropertyChanged(EventIDs.USE_ITEM_VIDEO_SKIP);
					NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1005 }, { "Count", VideoAdSkipTicketCount } });
					Log.Event("player_use_item").AddParameter("USERID", GameApp.User.PlayFabId).AddParameter("NAME", "TID_VIDEO_AD_SKIP_TICKET").AddParameter("REMAIN_COUNT", VideoAdSkipTicketCount).End();
					return true;
				}
				break;
			case 1003:
				if (CandyCount > 0)
				{
					CandyCount--;
					NotifyPropertyChanged(EventIDs.USE_ITEM_CANDY);
					NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1003 }, { "Count", CandyCount } });
					Log.Event("player_use_item").AddParameter("USERID", GameApp.User.PlayFabId).AddParameter("NAME", "TID_CANDY").AddParameter("REMAIN_COUNT", CandyCount).End();
					return true;
				}
				break;
			case 1002:
				if (DynamiteCount > 0)
				{
					DynamiteCount--;
					NotifyPropertyChanged(EventIDs.USE_ITEM_DYNAMITE);
					NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1002 }, { "Count", DynamiteCount } });
					Log.Event("player_use_item").AddParameter("USERID", GameApp.User.PlayFabId).AddParameter("NAME", "TID_DYNAMITE").AddParameter("REMAIN_COUNT", DynamiteCount).End();
					return true;
				}
				break;
			case 1001:
				if (FeverPotionCount > 0)
				{
					FeverPotionCount--;
					NotifyPropertyChanged(EventIDs.USE_ITEM_FEVER_POTION);
					NotifyPropertyChanged(EventIDs.ITEM_UPDATE, new GameEventArgs { { "ItemTID", 1001 }, { "Count", FeverPotionCount } });
					Log.Event("player_use_item").AddParameter("USERID", GameApp.User.PlayFabId).AddParameter("NAME", "TID_FEVER_POTION").AddParameter("REMAIN_COUNT", FeverPotionCount).End();
					return true;
				}
				break;
			default:
				Log.Error("Unknown item tid ({0})", tid);
				break;
		}
		// Reached for an empty item or an unknown TID, with no count changed.
		return false;
	}
}
