/*
 * One gift box slot that can be claimed for free or after watching an ad. SetDataSource stores the
 * reward and fills its labels. SetControlState separately chooses which widgets show, so both
 * calls are needed. Claiming grants the item locally, switches to Rewarded and shows the reward
 * popup, whose callback passes this slot to the listener. An ad claim first spends a skip ticket
 * if the user has one and otherwise waits for the video to succeed.
 */
using UnityEngine;
using DorroNo;
using DorroNo.Ads;
using DataModel;
using System;

public class UCGiftBoxItem : XBehaviour
{
    public enum ControlState {
	    CanFreeRecieve, ///< 바로 보상 수령 가능
        CanAdRecieve,   ///< 광고보고 보상 수령 가능
        Rewarded,       ///< 이미 받았음.
        Disable,        ///< 비활성
    }

    public UISprite itemIcon = null;
    public DorroNo.UILocalizeText itemLabel = null;
    public UILabel itemLabelValue = null;

    public UISprite boxIcon = null;

    public UISprite buttonIcon = null;
    public UIButton buttonRecieve = null;
    public UIButton buttonAd = null;

    private int m_rewardTID;
    private int m_rewardCount;

    private ControlState m_state;
    private Action<UCGiftBoxItem> m_listener;

    public ControlState State {
        get { return m_state; }
    }

    protected override void OnInit()
    {
        // Buttons are wired by method name, so renaming OnClickRecieve or OnClickAd breaks the
        // click.
        buttonRecieve.onClick.Add(new EventDelegate(this, "OnClickRecieve"));
        buttonAd.onClick.Add(new EventDelegate(this, "OnClickAd"));
    }

    /// <summary>
    /// The state is stored but not applied; the widgets only change when SetControlState is called.
    /// </summary>
    public void SetDataSource(int rewardTID, int rewardCount, 
                                Action<UCGiftBoxItem> rewardedListener, 
                                ControlState state = ControlState.CanFreeRecieve) {
        m_rewardTID = rewardTID;
        m_rewardCount = rewardCount;
        m_state = state;
        m_listener = rewardedListener;

        itemLabel.key = rewardTID + "-Name";
        itemLabel.value = Localization.Get(rewardTID + "-Name");
        itemLabelValue.text = string.Format("x{0}", rewardCount);
        itemIcon.spriteName = TypeID.GetIconName(rewardTID);
    }

    public void SetControlState(ControlState state) {
        m_state = state;
        switch (state) {
            case ControlState.CanFreeRecieve:
                boxIcon.SetActive(true);
                buttonRecieve.SetActive(true);
                buttonAd.SetActive(false);
                itemIcon.SetActive(false);
                itemLabel.SetActive(false);
                itemLabelValue.SetActive(false);
                break;
            case ControlState.CanAdRecieve:
                boxIcon.SetActive(true);
                buttonAd.SetActive(true);
                buttonRecieve.SetActive(false);
                itemIcon.SetActive(false);
                itemLabel.SetActive(false);
                itemLabelValue.SetActive(false);
                UpdateButtonIcon();
                break;
            case ControlState.Rewarded:
                boxIcon.SetActive(false);
                buttonRecieve.SetActive(false);
                buttonAd.SetActive(false);
                itemIcon.SetActive(true);
                itemLabel.SetActive(true);
                itemLabelValue.SetActive(true);
                break;
            // Disable only turns the buttons off; visibility stays as the previous state left it.
            case ControlState.Disable:
                buttonRecieve.isEnabled = false;
                buttonAd.isEnabled = false;
                break;
        }
    }

    /// <summary>
    /// Order matters: the item is granted and the slot shown as Rewarded before the popup opens.
    /// The listener runs only from the popup callback.
    /// </summary>
    private void OpReward() {
        GameApp.User.AddItem(m_rewardTID, m_rewardCount);
        SetControlState(ControlState.Rewarded);
        ShopRewardPopup.Show(m_rewardTID, m_rewardCount, (EzPopup popup) =>
        {
            if (m_listener != null) {
                m_listener(this);
            }
        });
    }

    private void OnClickRecieve() {
        OpReward();
    }

    private void OnClickAd() {
        // A skip ticket, when the user has one, replaces the video: UseItem.Use(1005) is called
        // and the reward is granted at once.
        if( GameApp.User.UseItem.VideoAdSkipTicketCount > 0 ) {
            // 광고 보기 물품이 있다면 선소비
            GameApp.User.UseItem.Use( 1005 );
            // 보상 지급
            OpReward();
        } else {
            // HandleWatchFinished grants the reward only when the video reports success.
            AdMobManager.ShowVideo(HandleWatchFinished);
        }
    }

    private void UpdateButtonIcon() {
        // The icon is picked from the ticket count at the moment the ad state is set, and it
        // matches the branch OnClickAd would take then.
        if( GameApp.User.UseItem.VideoAdSkipTicketCount > 0 ) {
            buttonIcon.spriteName = "icon_skip_ticket_white";
        } else {
            buttonIcon.spriteName = "icon_advertisement";
        }
    }

    private void HandleWatchFinished(bool succeeded) {
        if( succeeded ) {
            OpReward();
        }
    }
}
