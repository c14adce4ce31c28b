/*
 * Asks the player to confirm leaving the game. Confirming returns OK, and Escape returns Cancel,
 * to the close listener.
 */
using System.Collections;
using UnityEngine.Events;
using DorroNo;

public class DlgExitGame : EzDialog
{
    public static DlgExitGame Show(UnityAction<EzDialog> closedListener)
    {
        DlgExitGame dlgPopupOption = EzUI.OpenDialog<DlgExitGame>("CP_DlgEnd", closedListener);
        dlgPopupOption.SetDataSource(new Hashtable());
        return dlgPopupOption;
    }

    public override void SetDataSource(Hashtable dataSource)
    {
    }

    public void ClickOK()
    {
        // OK uses CloseImmediate while Escape uses Close, so only confirmation takes the immediate
        // close path.
        Result = DialogResult.OK;
        CloseImmediate();
    }

    protected void OnKeyDownEscape()
    {
        Result = DialogResult.Cancel;
        Close();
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
