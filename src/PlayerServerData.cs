/*
 * Keeps the player's cash balance in step with the PlayFab server and wraps the server calls that
 * change it. Cash has a private setter, so it changes only from login results, SyncCash, or the
 * balance in a cloud-script reply, and each real change raises a cash-updated event. Most calls
 * run a named script through PlayFabService.Execute with an anonymous parameter object, then read
 * Balance or other fields, and a null result counts as failure. Event-quest calls also write
 * progress into GameApp.User, and the daily bonus calls store the next bonus time in PlayerPrefs.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;
using System;
using DorroNo;
using DorroNo.External;
using Newtonsoft.Json;
using PlayFab.Json;


public class PlayerServerData : IDataSource
{
	public PlayerServerData()
	{
	}

	private int m_cash;

	/// <summary>
	/// Excluded from JSON, so the balance is never loaded from serialized data.
	/// </summary>
	[JsonIgnore]
	public int Cash
	{
		get { return m_cash; }
		private set {
			// Skips the event when the balance has not changed.
			if ( m_cash == value ) { return; }

			m_cash = value;

			var args = new GameEventArgs();
			args.Add("Value", value);

			NotifyPropertyChanged(EventIDs.CASH_UPDATED, args);
		}
	}

	public void UpdateFromLoginResult(LoginResult result)
	{
		var info = result.InfoResultPayload;
		// Reads the "CK" entry of the virtual currency map returned with the login result.
		Cash = info.UserVirtualCurrency["CK"];
	}

	public void SyncCash()
	{
		var request = new GetPlayerCombinedInfoRequest() {
			InfoRequestParameters = new GetPlayerCombinedInfoRequestParams() {
				GetUserVirtualCurrency	= true,
			},
		};

		// The error callback is empty, so on failure Cash keeps its previous value.
		PlayFabClientAPI.GetPlayerCombinedInfo(request, (result) => {
			Cash = result.InfoResultPayload.UserVirtualCurrency["CK"];
		}, (error) => {
		});
	}

	/**
	 * 불가사의 보상을 획득한다. 획득되면 Cash가 증가 한다. <br/>
	 * callback(success, increased)
	 */
	public void UpdateRelicReward(int relicTid, Action<bool, int> callback)
	{
		var parameter = new { RelicTID = relicTid };
		PlayFabService.Execute("UpdateRelicReward", parameter, (result) => {

			// On success the callback gets the change amount while Cash takes the absolute
			// balance; on failure it gets (false, 0).
			if ( result != null ) {
				int increased = result.GetIntValue("BalanceChange");
				Cash = result.GetIntValue("Balance");

				callback(true, increased);
			}
			else {
				callback(false, 0);
			}
		}, true);
	}

	public void AddEventQuestValue(int TID)
	{
		var info = GameApp.User.GetEventQuestByTID(TID.ToString());
		// Skips the server call when this quest's reward is already claimed; a quest with no
		// stored info still proceeds.
		if ( info != null && info.rewarded ) { return; }

		var parameter = new { TID = TID };

		PlayFabService.Execute("AddEventQuestValue", parameter, (result) => {
			if ( result == null ) {
			} else {
				int value = result.GetIntValue("Value");
				bool rewarded = result.GetBoolValue("Rewarded");

				PlayerEventInfo newInfo = new PlayerEventInfo();
				newInfo.value = value;
				newInfo.rewarded = rewarded;

				GameApp.User.SetEventQuestByValue(TID.ToString(), newInfo);

				NotifyPropertyChanged(EventIDs.EVENT_COUNT_UPDATED);
			}
		}, true);
	}

	public void SetEventQuestRewarded(int TID)
	{
		var parameter = new { TID = TID.ToString() };

		PlayFabService.Execute("SetEventQuestRewarded", parameter, (result) => {
			if ( result == null ) {
			} else {
				int value = result.GetIntValue("Value");
				bool rewarded = result.GetBoolValue("Rewarded");

				int rewardTId = result.GetIntValue("RewardTID");
				int rewardCount = result.GetIntValue("RewardCount");

				PlayerEventInfo newInfo = new PlayerEventInfo();
				newInfo.value = value;
				newInfo.rewarded = true;
				// When the reward TID is 2000, the balance is re-fetched through SyncCash instead
				// of adding an inventory item. In both cases the reward popup shows and the quest
				// is stored as rewarded.
				if(rewardTId == 2000) {
					GameApp.User.ServerData.SyncCash();
				} else {
					GameApp.User.AddItem(rewardTId, rewardCount);
				}
				ShopRewardPopup.Show(rewardTId, rewardCount, null);
				GameApp.User.SetEventQuestByValue(TID.ToString(), newInfo);

				NotifyPropertyChanged(EventIDs.EVENT_COUNT_UPDATED);
			}
		}, true);
	}

	public void PayForChangeNickName()
	{
		var parameter = new object();
		PlayFabService.Execute("ChangeNickName", parameter, (json) => {
			if ( json != null ) {
				int increase = json.GetIntValue("BalanceChange");
				Cash = json.GetIntValue("Balance");
			}
		}, true);
	}

	public void ExchangeNasPoint(int point)
	{
		var parameter = new { Point = point };
		PlayFabService.Execute("ExchangeNasPoint", parameter, (result) => {
			if ( result == null ) {
				// fail
			} else {
				int increase = result.GetIntValue("BalanceChange");
				Cash = result.GetIntValue("Balance");

				GameNotice.Show(Localization.Get("TEXT_REWARD_EXCHANGED", true), 2.3f);
			}
		}, true);
	}

	public void CookieRewardFromUFO(int amount, Action<AdCompleteReward> callback)
	{
		var parameter = new { ItemID = 2000, Amount = amount };
		PlayFabService.Execute("UFOAdCompleteV2", parameter, (result) => {
			if ( result == null ) {
				callback(null);
			} else {
				AdCompleteReward data = new AdCompleteReward(result);
				Cash = data.Balance.Value;
				callback(data);
			}
		}, true);
	}

	/**
	 * 아이템 구입
	 */
	public void BuyItem(int itemId, int price, Action<bool> callback)
	{
		// Checks the local balance first, so a player without enough cookies gets callback(false)
		// with no server call.
		if  ( PlayError.NotEnoughCookies(price) ) {
			callback(false);
			return;
		}
		
		var parameter = new { ItemID = itemId, Price = price };
		PlayFabService.Execute("BuyItem", parameter, (result) => {
			
			if ( result == null ) {
				callback(false);
			}
			else {
				int increase = result.GetIntValue("BalanceChange");
				Cash = result.GetIntValue("Balance");
				callback(true);
			}
		}, true);
	}

    /// <summary>
    /// Shape of the daily bonus reply; NextTimeDelta is read as milliseconds until the next bonus.
    /// </summary>
    public class QueryDailyBonusResult
    {
        public int Index;
        public bool CanRecieveBonus;
        public double NextTimeDelta;
    }

    public void QueryDailyBonus(Action<QueryDailyBonusResult> callback)
    {
        // Unlike RequestDailyBonus, which goes through Execute, this query uses the call that does
        // not raise a PlayStream event.
        PlayFabService.ExecuteWithoutPlayStreamEvent("QueryDailyBonusV2", null, (result) => {

            if ( result != null ) {
                var data = JsonConvert.DeserializeObject<QueryDailyBonusResult>( result.ToString() );
                // For example, a delta of 3,600,000 stores a time one hour from now, as a string
                // under the PlayerPrefs key NextDailyBonusTime.
                var nextTime = DateTime.UtcNow.AddMilliseconds( data.NextTimeDelta );
                PlayerPrefs.SetString("NextDailyBonusTime", nextTime.ToString());
                
                callback(data);
            } else {
                callback(null);
            }

        }, true);
    }

    public void RequestDailyBonus(Action<QueryDailyBonusResult> callback)
    {
        PlayFabService.Execute("RequestDailyBonusV2", null, (result) => {
        
            if ( result == null ) {
                callback(null);
            } else {
                var data = JsonConvert.DeserializeObject<QueryDailyBonusResult>( result.ToString() );
                var nextTime = DateTime.UtcNow.AddMilliseconds( data.NextTimeDelta );
                PlayerPrefs.SetString("NextDailyBonusTime", nextTime.ToString());
                
                callback(data);
            }

        }, true);
    }
}
