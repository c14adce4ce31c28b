/*
 * Shows a store review prompt. OK asks the SceneGameMain in the scene to launch the store and then
 * closes either way, and touch blocking is switched on and off with the dialog.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class DlgStoreReview : EzDialog
{
    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgStoreReview dlg = EzUI.OpenDialog<DlgStoreReview>("CP_DlgReview", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
    }

    public void OnClickOK()
    {
        SceneGameMain scene = FindObjectOfType<SceneGameMain>();
        // If no SceneGameMain exists, the dialog simply closes.
        if (scene != null)
        {
            scene.LaunchStore();
        }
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
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }
}
