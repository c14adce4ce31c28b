/*
 * Offers a one-time gold reward on reconnect, sized from the next drill level's price, the hero's
 * level-up cost and a stored time factor. Show consumes the factor from PlayerPrefs. It skips the
 * dialog, while still invoking the close callback, when the tutorial is unfinished or no factor is
 * stored. The player takes the base amount with OK, or double by spending a skip ticket or
 * watching a video ad. The gold is added, and the dialog closed, when the reward popup closes.
 */
using DataModel;
using System;
using System.Collections;
using UnityEngine;
using DorroNo;
using DorroNo.Cipher;

public partial class DlgOfflineReward : EzDialog
{
    public UILabel gameMoneyLabel;
    public UILabel ticketLabel;
    public UIButton buttonAd;
    public UIButton buttonOk;
    public GameObject ticket;

    private Int64x m_rewardGameMoney;


    public static void Show(UnityEngine.Events.UnityAction closeListener = null)
    {
        if (!GameApp.User.IsClearTutorial())
        {
            Log.Trace("DlgOfflineReward.Show skipped - Tutorial not finished.");
            closeListener?.Invoke();
            return;
        }

        int timeFactor = PlayerPrefs.GetInt("ReconnectRewardTimeFactor", -1);
        if (timeFactor == -1)
        {
            Log.Warning("DlgOfflineReward.Show skipped - ReconnectRewardTimeFactor invalid.");
            closeListener?.Invoke();
            return;
        }

        // The stored factor is reset to -1 before opening, so a given stored value is shown only
        // once.
        PlayerPrefs.SetInt("ReconnectRewardTimeFactor", -1);
        var dlg = EzUI.OpenDialog<DlgOfflineReward>("CP_Offline_Reward", (self) =>
        {
            closeListener?.Invoke();
        });

        dlg.SetDataSource(new Hashtable()
        {
            {"TimeFactor", timeFactor},
        });
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        // Both costs fall back to 100 when their data rows are missing.
        const long DefaultGameMoney = 100L;

        long drillLevelUpPrice = DefaultGameMoney;
        long heroLevelUpCost = DefaultGameMoney;

        // Uses the price of the drill's next level, the current level plus one.
        int drillLevelTID = TypeID.MakeDrillLevelTID(GameApp.User.Drill.Level + 1);
        var drillLevelData = this.FindData<DrillLevelData>(drillLevelTID);
        if (drillLevelData != null)
            drillLevelUpPrice = drillLevelData.Price;

        int heroLevelTID = GameApp.User.Hero.LevelTID;
        var heroLevelData = this.FindData<HeroData>(heroLevelTID);
        if (heroLevelData != null)
            heroLevelUpCost = heroLevelData.LevelUpCost;

        int timeFactor = (int)dataSource["TimeFactor"];
        // The factor is clamped to 1..1440. For example, drill price 1000, hero cost 2000 and
        // factor 120 give (400 + 1200) * 0.15 * 120 / 60 = 480 gold.
        timeFactor = Mathf.Clamp(timeFactor, 1, 24 * 60);
        double rewardMoney = (drillLevelUpPrice * 0.4 + heroLevelUpCost * 0.6) * 0.15 * timeFactor / 60;

        // Capped at int.MaxValue, so the later cast to int for the popup stays in range.
        long rewardLimit = (long)2147483647;
        long rewardGameMoney = (long)Math.Round(rewardMoney);
        if (rewardGameMoney > rewardLimit)
            rewardGameMoney = rewardLimit;

        m_rewardGameMoney = (Int64x)rewardGameMoney;
        gameMoneyLabel.text = rewardGameMoney.ToPriceString();

        int ticketCount = GameApp.User.UseItem.VideoAdSkipTicketCount;
        // The ticket badge is shown only when at least one skip ticket is owned.
        ticket.SetActive(ticketCount > 0);
        ticketLabel.text = ticketCount.ToString();
    }

    public void OnClickAd()
    {
        // Both buttons are disabled while a reward is pending, so a second tap does not start
        // another claim; a failed ad re-enables them.
        buttonAd.isEnabled = false;
        buttonOk.isEnabled = false;

        int ticketCount = GameApp.User.UseItem.VideoAdSkipTicketCount;
        if (ticketCount > 0)
        {
            // If a ticket is owned, it replaces the ad and doubles the reward at once.
            GameApp.User.UseItem.Use(TypeID.TID_VIDEO_AD_SKIP_TICKET);
            AcceptReward(m_rewardGameMoney.Value * 2);
        }
        else
        {
            AdMobManager.ShowVideo(success =>
            {
                if (success)
                {
                    AcceptReward(m_rewardGameMoney.Value * 2);
                }
                else
                {
                    buttonAd.isEnabled = true;
                    buttonOk.isEnabled = true;
                }
            });
        }
    }

    public void OnClickOK()
    {
        buttonAd.isEnabled = false;
        buttonOk.isEnabled = false;

        AcceptReward(m_rewardGameMoney.Value);
    }

    private void AcceptReward(long rewardMoney)
    {
        // Doubling can exceed int.MaxValue, so the amount is capped again before the int cast:
        // 2,000,000,000 doubled becomes 2,147,483,647.
        long rewardLimit = (long)2147483647;
        long rewardGameMoney = rewardMoney;
        if (rewardGameMoney > rewardLimit)
            rewardGameMoney = rewardLimit;

        ShopRewardPopup.Show(TypeID.TID_GOLD, (int)rewardGameMoney, (dlg) =>
        {
            // Gold is added only when the reward popup closes, and the dialog closes right after.
            GameApp.User.GameMoney += rewardGameMoney;
            Close();
        });
    }

    protected override void OnInit()
    {
        m_rewardGameMoney = new Int64x();
        base.OnInit();
    }

    protected override void OnOpened()
    {
        base.OnOpened();
    }

    protected override void OnOpening()
    {
        // Opening and closing send a paired start and finish block event.
        SendEvent(EventID.BlockUIDownloadStarted);
    }

    protected override void OnClosing()
    {
        SendEvent(EventID.BlockUIDownloadFinished);
    }
}
