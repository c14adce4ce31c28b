/*
 * Lets the player choose a display name and submits it to PlayFab. The submit button stays
 * disabled until the input holds at least four characters, and the click handler checks the same
 * rule again. Success closes the dialog, and failure shows a localized error box.
 */
using PlayFab;
using PlayFab.ClientModels;
using System.Collections;
using UnityEngine;
using DorroNo;

public partial class DlgNickName : EzDialog
{
    public UIButton button;
    public UIInput input;
    private string m_displayName;

    public static void Show(UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        var dlg = EzUI.OpenDialog<DlgNickName>("CP_DlgNickName", closeListener);

        dlg.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
        // Starts disabled because no name has been typed yet.
        button.isEnabled = false;
    }

    protected override void OnOpened()
    {
        base.OnOpened();

        //selectOnFocus
        input.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
    }

    public void OnChangedInput(UILabel label)
    {
        m_displayName = label.text;

        Lw.Debug("displayName :{0}, {1}", m_displayName, m_displayName.Length);

        // Names shorter than four characters disable the button, so "abc" is refused and "abcd" is
        // accepted.
        if (string.IsNullOrEmpty(m_displayName) || m_displayName.Length < 4)
        {
            button.isEnabled = false;
        }
        else
        {
            button.isEnabled = true;
        }
    }

    public void OnClickButton()
    {
        // Repeats the length rule, so a short name is never sent even if this handler runs.
        if (string.IsNullOrEmpty(m_displayName) || m_displayName.Length < 4)
        {
            return;
        }

        var request = new UpdateUserTitleDisplayNameRequest();

        request.DisplayName = m_displayName;
        PlayFabClientAPI.UpdateUserTitleDisplayName(request, UpdateUserDataSuccess, UpdateUserDataError);
    }

    public void UpdateUserDataSuccess(UpdateUserTitleDisplayNameResult result)
    {
        // The null check covers the case where the button is gone by the time the asynchronous
        // reply arrives.
        if (button != null)
            button.isEnabled = false;

        Close();
    }

    public void UpdateUserDataError(PlayFabError error)
    {
        DlgMessageBox.Show($"{Localization.Get("SYS_ERR_RESITERED_NICKNAME")}");
    }
}
