/*
 * Offers three gift boxes, each given one item TID drawn by a Dealer from a fixed table of three;
 * all three start as free to receive. Each box reports back through HandleRewarded. After the
 * first reward, every box except the one claimed switches to the ad-receive state and the close
 * button appears. After the second reward, all three are disabled and the dialog closes. A label
 * shows the ad-skip ticket count and is refreshed by USE_ITEM_COUNT_CHANGED events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class DlgPlayTimeGift : EzDialog
{
    public UCGiftBoxItem box1;
    public UCGiftBoxItem box2;
    public UCGiftBoxItem box3;
    public UIButton buttonClose;
    public UILabel ticketLabel;
    /// <summary>
    /// Starts at zero for each dialog instance and is only ever incremented.
    /// </summary>
    int m_rewardedTimes;

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgPlayTimeGift dlg = EzUI.OpenDialog<DlgPlayTimeGift>("CP_DlgPlayTimeGift", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    private void HandleRewarded(UCGiftBoxItem item)
    {
        ComponentEx.SetActive(buttonClose, true);

        m_rewardedTimes++;

        // First claim: the count becomes 1 and the two other boxes move to CanAdRecieve. Second
        // claim: the count becomes 2, all boxes are disabled and the dialog closes.
        if (m_rewardedTimes == 2)
        {
            box1.SetControlState(UCGiftBoxItem.ControlState.Disable);
            box2.SetControlState(UCGiftBoxItem.ControlState.Disable);
            box3.SetControlState(UCGiftBoxItem.ControlState.Disable);
            Close();
        }
        else
        {
            if (item != box1)
                box1.SetControlState(UCGiftBoxItem.ControlState.CanAdRecieve);
            if (item != box2)
                box2.SetControlState(UCGiftBoxItem.ControlState.CanAdRecieve);
            if (item != box3)
                box3.SetControlState(UCGiftBoxItem.ControlState.CanAdRecieve);
        }
    }

    public override void SetDataSource(Hashtable dataSource)
    {
        // 뽑기 출력 항목 선별 및 선정
        int[] table = new int[] { 1001, 1003, 1002 };

        // Each box gets the result of one Peak call on the same dealer.
        Dealer<int> dealer = new Dealer<int>(table);
        int item1          = dealer.Peak();
        int item2          = dealer.Peak();
        int item3          = dealer.Peak();

        Lw.Debug("Item setup : {0}, {1}, {2}", TypeID.GetItemName(item1), TypeID.GetItemName(item2), TypeID.GetItemName(item3));
        box1.SetDataSource(item1, 1, HandleRewarded, UCGiftBoxItem.ControlState.CanFreeRecieve);
        box2.SetDataSource(item2, 1, HandleRewarded, UCGiftBoxItem.ControlState.CanFreeRecieve);
        box3.SetDataSource(item3, 1, HandleRewarded, UCGiftBoxItem.ControlState.CanFreeRecieve);

        // The close button stays hidden until the first reward arrives.
        ComponentEx.SetActive(buttonClose, false);
        ticketLabel.text = GameApp.User.UseItem.VideoAdSkipTicketCount.ToPriceString();

        // The listener is registered in SetDataSource, so the ticket label updates only after data
        // has been set.
        AddEventListener((int)GameEventId.USE_ITEM_COUNT_CHANGED, HandleUseitemCountChanged);
    }

    protected override void OnOpening()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }

    private void HandleUseitemCountChanged(object sender, GameEventArgs e)
    {
        int useItemId = e.GetValue<int>("ItemTID");
        // Only a change to item TID 1005 refreshes the ticket label; other item changes are
        // ignored.
        if (useItemId == 1005)
        {
            ticketLabel.text = GameApp.User.UseItem.VideoAdSkipTicketCount.ToPriceString();
        }
    }
}
