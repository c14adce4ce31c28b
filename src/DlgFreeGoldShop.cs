/*
 * Offers a rewarded video for a bundle of gold or a jump to the shop, and reports through
 * ResultCode: 1 after a successful video, 2 for the shop, and otherwise unchanged. ShopHelper
 * manages the video button and its cooldown tracker.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class DlgFreeGoldShop : EzDialog
{
    public UIButton buttonVideoAd;

    public UITimeTracker trackerVideoAd;

    public UILabel labelGold;

    private int m_bundleGold;

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgFreeGoldShop dialog = EzUI.OpenDialog<DlgFreeGoldShop>("CP_DlgFreeShop_Gold", closeListener);
        dialog.SetDataSource(new Hashtable());
    }

    public void OnClickFreeGold()
    {
        Lw.Debug("OnClickFreeGold, Began");
        ShopHelper.ShowFreeGoldRewardedVideo(buttonVideoAd, trackerVideoAd, m_bundleGold, delegate (bool success)
        {
            Lw.Debug("OnClickFreeGold, Ended - Success: {0}", success);
            if (success)
            {
                ResultCode = 1;
            }
            Close();
        });
    }

    public void OnClickShop()
    {
        ResultCode = 2;
        Close();
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        // The bundle amount is computed once per open and passed to ShopHelper when the video is
        // shown.
        m_bundleGold = GameApp.User.FomulaBuyGold(20);
        ShopHelper.InitFreeGoldRewardedVideo(buttonVideoAd, trackerVideoAd);
        if (trackerVideoAd.gameObject.activeSelf)
        {
            // Listeners are cleared first so reopening the dialog doesn't add a second callback.
            // The callback re-enables the button and hides the tracker when the cooldown ends.
            trackerVideoAd.OnComplete.RemoveAllListeners();
            trackerVideoAd.OnComplete.AddListener(delegate
            {
                Lw.Debug("TrackerVideoAd OnComplete!");
                buttonVideoAd.isEnabled = true;
                trackerVideoAd.SetActive(false);
            });
        }
        // NGUI colour tags ([RRGGBBAA] ... [-]) colour the item name and, on the next line, the
        // "x" amount.
        labelGold.text = string.Format("[EAAB22FF]{0}[-]\n[815E34FF]x{1:0}[-]", TypeID.GetItemName(1000), ValueTypeEx.ToPriceString(m_bundleGold));
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnOpened()
    {
        base.OnOpened();
    }

    protected override void OnOpening()
    {
        SendEvent(6013);
    }

    protected override void OnClosing()
    {
        SendEvent(6014);
    }
}
