/*
 * One row in the event exchange list. It shows a reward, its point cost and a limited badge, and
 * it enables its buy group only while the coin manager's points cover the cost. On exchange it
 * asks the server, stores the returned play info, grants or resyncs the reward, shows the popup
 * and notifies DlgEventMapInfo upward so the whole list can refresh.
 */
using UnityEngine;
using PlayFab.Json;
using DorroNo;
using DataModel;
using DorroNo.External;

public class UCEventExchange : XBehaviour
{

    public GameObject groupEnabled = null;

    public UILabel labelCount = null;

    public UILabel labelPriceOn = null;
    public UILabel labelPriceOff = null;

    public UISprite imageLimited = null;

    public UISprite icon = null;

    private EventStageRewardData m_dataSource = null;
    private EventCoinManager m_coinManager = null;

    public EventStageRewardData DataSource
    {
        get { return m_dataSource; }
    }

    /// <summary>
    /// The coin manager must be set here before UpdateButtonState runs, because that method reads
    /// its current PlayInfo.
    /// </summary>
    public void SetDataSource(EventCoinManager coinManager, EventStageRewardData dataSource)
    {
        m_coinManager = coinManager;
        m_dataSource = dataSource;

        // 리미티드 여부
        imageLimited.SetActive(m_dataSource.BuyLimit > 0);

        icon.spriteName = TypeID.GetIconName(m_dataSource.RewardTID);
        labelCount.text = "x" + m_dataSource.RewardCount.ToPriceString();

        labelPriceOn.text = m_dataSource.Score.ToPriceString();
        labelPriceOff.text = m_dataSource.Score.ToPriceString();

        UpdateButtonState();
    }

    public void UpdateButtonState()
    {
        // The row is enabled when cost is at most the points held; a Score of 50 with 50 points
        // enables it.
        if (m_dataSource.Score <= m_coinManager.PlayInfo.Point)
        {
            groupEnabled.SetActive(true);
        }
        else
        {
            groupEnabled.SetActive(false);
        }
    }

    public void OnNotifyExchange()
    {
        NetWait.Enter(this);
        // Sends the reward TID under the name _TID. The wait indicator is cleared on both the
        // success and the error path.
        PlayFabService.ExecuteWithoutPlayStreamEvent("ExchangeEventStageReward", new { _TID = m_dataSource.TID }, result =>
        {
            NetWait.Exit(this);
            if (result != null)
            {
                m_coinManager.PlayInfo = result.DeserializeSelf<EventMapPlayInfo>();

                int rewardTid = result.GetIntValue("RewardTID");
                int rewardCount = result.GetIntValue("RewardCount");
                // TID 2000 is resynced from the server. Other rewards are added to the local user.
                if (rewardTid == 2000)
                    GameApp.User.ServerData.SyncCash();
                else
                    GameApp.User.AddItem(rewardTid, rewardCount);

                ShopRewardPopup.Show(rewardTid, rewardCount);
                // DlgEventMapInfo.OnEventPointExchanged receives this, refreshes the points and
                // every row, and removes limited rows already taken; if no parent handles it,
                // nothing happens.
                SendMessageUpwards("OnEventPointExchanged", this, SendMessageOptions.DontRequireReceiver);
            }
            else
                PlayError.NoticeNetError();
        });
    }
}
