/*
 * Confirmation dialog for leaving the event map. Exit closes it with DialogResult.Yes, so the
 * close listener can tell a confirmed exit from any other close. It needs no data.
 */
using System.Collections;
using UnityEngine.Events;
using DorroNo;

public class DlgExitEventMap : EzDialog
{
    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgExitEventMap>("CP_DlgExitEventStage", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    /// <summary>
    /// Sets the result before Close, so the listener sees Yes when the dialog closes.
    /// </summary>
    public void Exit()
    {
        Result = DialogResult.Yes;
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
        SendEvent((int)DlgGlobalEvents.DialogOpening);
    }

    protected override void OnClosing()
    {
        SendEvent((int)DlgGlobalEvents.DialogClosing);
    }
}
