/*
 * Offers two exits from the dialog; the close listener tells them apart by ResultCode, 1 for free
 * cash and 2 for the cash shop.
 */
using System;
using System.Collections;
using UnityEngine.Events;
using DorroNo;

public class DlgFreeCashShop : EzDialog
{
    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgFreeCashShop dialog = EzUI.OpenDialog<DlgFreeCashShop>("CP_DlgFreeShop_Cookie", closeListener);
        dialog.SetDataSource(new Hashtable());
    }

    public void OnClickFreeCash()
    {
        // Opens the scene's DigLandNasHandler before closing, so that handler's UI follows this
        // dialog's close.
        DigLandNasHandler nas = UnityEngine.Object.FindObjectOfType<DigLandNasHandler>();
        nas.Open();
        ResultCode = 1;
        Close();
    }

    public void OnClickCashShop()
    {
        ResultCode = 2;
        Close();
    }

    public override void SetDataSource(Hashtable dataSource)
    {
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
