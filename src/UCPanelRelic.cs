/*
 * Shows one relic's count and reward and claims the reward for a single relic. The first claim
 * goes to the server through UpdateRelicReward and pays cash; later claims pay the relic's gold
 * locally. Either way, a successful claim sets FirstReward and takes one from Count before
 * UpdateUI redraws. Count updates for this relic and locale changes also redraw.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DataModel;

public class UCPanelRelic : XBehaviour
{
    public UIButton Reward;
    public GameObject Blank;
    public UI2DSprite RelicIcon;
    public UISprite RewardIcon;

    public UILabel LabelRelicCount;
    public UILabel LabelRewardValue;
    public UILocalizeText LocalizeReward;
    public UILocalizeText LocalizeName;

    int m_tid;
    UnityAction m_OnReward;

    public void SetDataSource(int tid, UnityAction onReward = null)
    {
        m_tid = tid;
        m_OnReward = onReward;

        UpdateUI();
    }

    public void OnNotifyButtonReward()
    {
        // Missing relic data or a missing player relic ends the claim before anything changes.
        RelicData relicData = FindData<RelicData>(m_tid);
        if (relicData == null) return;

        PlayerRelic relic = GameApp.User.FindPlayerRelic(m_tid);
        if (relic == null) return;

        // m_OnReward runs before the reward is settled, whichever path follows.
        if (m_OnReward != null) m_OnReward();

        // The button stays disabled until the server reply or the popup callback, so repeated taps
        // in between do nothing.
        Reward.isEnabled = false;

        if (relic.FirstReward == false)
        {
            GameApp.User.ServerData.UpdateRelicReward(m_tid, (success, recievedCash) =>
            {
                // A failed server call is treated as already rewarded: FirstReward is set so the
                // panel switches to the gold reward, but Count is not reduced.
                if (success == false)
                {
                    DlgMessageBox.Show(Localization.Get("SYS_ERR_ALREADY_REWARDED"), MessageBoxType.Ok, null,
                        "OK",
                        "TEXT_NOTICE", NGUIText.Alignment.Center);

                    relic.FirstReward = true;
                    Reward.isEnabled = true;
                    UpdateUI();
                    return;
                }

                SendEvent(5401);

                relic.FirstReward = true;
                Reward.isEnabled = true;
                relic.Count -= 1;
                UpdateUI();
                // The popup shows the cash amount returned by the server rather than
                // relicData.Cookie.
                ShopRewardPopup.Show(2000, recievedCash, null);
            });
        }
        else
        {
            // Gold, Count and the button change only when the popup invokes its close callback.
            ShopRewardPopup.Show(1000, relicData.Gold, popup =>
            {
                GameApp.User.GameMoney += relicData.Gold;
                Reward.isEnabled = true;
                relic.Count -= 1;
                UpdateUI();
            });
        }
    }



    protected override void OnInit()
    {
        AddEventListener(4405, HandleRelicCountUpdated);
        AddEventListener(4701, HandleLocaleChanged);
    }
    protected void OnEnable()
    {
    }
    protected override void OnRelease()
    {
        base.OnRelease();
        RemoveEventListeners();
    }

    void UpdateUI()
    {
        var playerRelic = GameApp.User.FindPlayerRelic(m_tid);
        var relicData = FindData<RelicData>(m_tid);

        LocalizeName.key = relicData.NameKey;
        LocalizeName.value = Localization.Get(relicData.NameKey);

        RelicIcon.sprite2D = ResourceManager.LoadSprite(relicData.Icon);

        // Before the first claim the panel shows the cookie reward; afterwards it shows the gold
        // reward.
        if (playerRelic.FirstReward == false)
        {
            RewardIcon.spriteName = "icon_cookie";
            LocalizeReward.key = "TEXT_FIRST_RELIC_ACQUISITION_REWARD";
            LocalizeReward.value = Localization.Get("TEXT_FIRST_RELIC_ACQUISITION_REWARD");
            LabelRewardValue.text = relicData.Cookie.ToPriceString();
        }
        else
        {
            RewardIcon.spriteName = "icon_gold";
            LocalizeReward.key = "TEXT_RELIC_ACQUISITION_REWARD";
            LocalizeReward.value = Localization.Get("TEXT_RELIC_ACQUISITION_REWARD");
            LabelRewardValue.text = relicData.Gold.ToPriceString();
        }

        // The reward button and count label show only while Count is positive; Blank takes their
        // place at 0 or below.
        Reward.SetActive(playerRelic.Count > 0);
        Blank.SetActive(playerRelic.Count <= 0);
        LabelRelicCount.text = playerRelic.Count.ToPriceString();
        LabelRelicCount.SetActive(playerRelic.Count > 0);
    }

    private void HandleRelicCountUpdated(object sender, GameEventArgs e)
    {
        int tid = e.GetValue<int>("RelicTID");
        var playerRelic = GameApp.User.FindPlayerRelic(m_tid);

        // Other relics and a missing player relic are ignored, and counts of 0 or 1 do not redraw
        // here.
        if (m_tid != tid) return;
        if (playerRelic == null) return;
        if (playerRelic.Count == 1 || playerRelic.Count == 0) return;

        UpdateUI();
    }

    private void HandleLocaleChanged(object sender, GameEventArgs e)
    {
        UpdateUI();
    }
}
