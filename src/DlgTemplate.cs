/*
 * A minimal dialog skeleton: it opens with empty data and only sends the touch-block on and off
 * events from OnOpening and OnClosing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DorroNo;

public class DlgTemplate : EzDialog
{
    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgTemplate dlg = EzUI.OpenDialog<DlgTemplate>("CP_DlgHelp", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    /// <summary>
    /// The Hashtable passed by Show is ignored.
    /// </summary>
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
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }
}
