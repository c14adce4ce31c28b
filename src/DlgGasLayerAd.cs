/*
 * Offers a retry reward in return for either a skip ticket or a rewarded video. The button text
 * and icon depend on the ticket count, and a completed reward closes the dialog with Result Yes.
 */
using System.Collections;
using UnityEngine.Events;
using DorroNo;

public class DlgGasLayerAd : EzDialog
{
    public UILabel ticketCount;

    public UILabel buttonLabel;

    public UISprite buttonIcon;


    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgGasLayerAd dialog = EzUI.OpenDialog<DlgGasLayerAd>("CP_DlgGasRetry", closeListener);
        dialog.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        UpdateButtonIcon();
    }

    private void UpdateButtonIcon()
    {
        // The label is set only here, called from SetDataSource, so the count shown is the one at
        // open.
        int count = GameApp.User.UseItem.VideoAdSkipTicketCount;
        ticketCount.text = ValueTypeEx.ToPriceString(count);
        if (count > 0)
        {
            buttonLabel.text = Localization.Get("TEXT_USE_TICKET");
            buttonIcon.spriteName = "icon_skip_ticket_white";
        }
        else
        {
            buttonLabel.text = Localization.Get("TEXT_WATCHING");
            buttonIcon.spriteName = "icon_advertisement";
        }
    }

    public void OnNotifyButtonReward()
    {
        int count = GameApp.User.UseItem.VideoAdSkipTicketCount;
        if (count > 0)
        {
            UseTicket();
        }
        else
        {
            ShowVideo();
        }
    }

    protected override void OnOpening()
    {
        SendEvent(6013);
    }

    protected override void OnClosing()
    {
        SendEvent(6014);
    }

    private void ShowVideo()
    {
        Lw.Debug("비디오 시청 시작");
        AdMobManager.ShowVideo(HandleWatchFinished);
    }

    private void UseTicket()
    {
        Lw.Debug("광고 스킵 티켓 사용");
        // Item 1005 is used, then the reward is granted at once with no video.
        GameApp.User.UseItem.Use(1005);
        HandleWatchFinished(true);
    }

    private void HandleWatchFinished(bool succeeded)
    {
        // On a failed or skipped video the dialog stays open and Result keeps its prior value.
        if (succeeded)
        {
            Lw.Debug("비디오 시청 완료. Yes로 종료");
            Result = DialogResult.Yes;
            Close();
        }
    }
}
