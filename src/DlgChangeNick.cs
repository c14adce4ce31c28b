/*
 * Lets the player pick or change a nickname, checks it on the client and then submits it to
 * PlayFab as the title display name. Both static openers fill a Hashtable that SetDataSource reads
 * to choose the free or paid button, the title, whether cancel shows, and the current name.
 * OnChangedInput tracks the typed text and enables the button. OnClickButton runs the checks and
 * sends the request. The success callback publishes the new name and closes the dialog. The error
 * callback re-enables the button so the player can retry.
 */
using DataModel;
using PlayFab; using PlayFab.ClientModels;
using System.Text.RegularExpressions;
using UnityEngine;
using DorroNo;

public class DlgChangeNick : EzDialog
{
    /// <summary>
    /// Results of InputValidate; OnClickButton maps each failing value to its own
    /// INFO_NICK_CHANGE_ERR message key.
    /// </summary>
    private enum EnumInputValid
    {
        Valid = 0,
        TooShort = 1,
        TooLong = 2,
        NoSpace = 3,
        NoCharInfo = 4,
        NoRegex = 5,
        XNick = 6
    }

    public UIButton buttonFree;

    public UIButton buttonCash;

    public UIButton buttonCancel;

    public UCBalloonText balloon;

    public UILabel labelName;

    public UILabel labelTitle;

    public UIInput input;

    /// <summary>
    /// Taken from the server reply in UpdateUserDataSuccess, so it holds the name PlayFab stored;
    /// it stays null if no update succeeded.
    /// </summary>
    public string ChangedNickName { get; private set; }

    /// <summary>
    /// The last text reported by OnChangedInput; this value, not the input widget, is what gets
    /// validated and sent.
    /// </summary>
    private string m_displayName;

    /// <summary>
    /// The name passed in on open. It is empty for first login, which turns off the same-name check
    /// in OnClickButton.
    /// </summary>
    private string m_currentName;

    private bool m_isFree;

    /// <summary>
    /// First-login form: the change is free, there is no current name, and cancel is hidden so the
    /// player has to pick a name.
    /// </summary>
    public static void ShowForFirstLogin(UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        DlgChangeNick dialog = EzUI.OpenDialog<DlgChangeNick>("CP_DlgNickName_Change", closeListener);
        dialog.SetDataSource(new System.Collections.Hashtable
        {
            {
                "IsFree",
                true
            },
            {
                "NickName",
                string.Empty
            },
            {
                "HideCancel",
                true
            },
            {
                "Title",
                Localization.Get("TEXT_NICKNAME")
            }
        });
    }

    public static void Show(string currentNickName, bool isFree, UnityEngine.Events.UnityAction<EzDialog> closeListener = null)
    {
        DlgChangeNick dialog = EzUI.OpenDialog<DlgChangeNick>("CP_DlgNickName_Change", closeListener);
        dialog.SetDataSource(new System.Collections.Hashtable
        {
            {
                "IsFree",
                isFree
            },
            {
                "NickName",
                currentNickName
            },
            {
                "HideCancel",
                false
            },
            {
                "Title",
                Localization.Get("TEXT_CHANGE_NICKNAME")
            }
        });
    }

    public override void SetDataSource(System.Collections.Hashtable dataSource)
    {
        // The bool casts unbox directly, so a Hashtable missing IsFree or HideCancel throws; the
        // Show methods always supply every key.
        m_isFree = (bool)dataSource["IsFree"];
        buttonFree.SetActive(m_isFree);
        buttonCash.SetActive(!m_isFree);
        // Both buttons start disabled and stay so until OnChangedInput sees at least 4 characters.
        buttonFree.isEnabled = false;
        buttonCash.isEnabled = false;
        labelTitle.text = (string)dataSource["Title"];
        bool hideCancel = (bool)dataSource["HideCancel"];
        buttonCancel.SetActive(!hideCancel);
        m_currentName = (string)dataSource["NickName"];
        // Cancel is the default, so any close other than a successful update reports Cancel to the
        // close listener.
        Result = DialogResult.Cancel;
    }

    /// <summary>
    /// Only the button shown for the current mode is toggled; the hidden one stays disabled from
    /// SetDataSource.
    /// </summary>
    private void EnableButton(bool enabled)
    {
        if (m_isFree)
        {
            buttonFree.isEnabled = enabled;
        }
        else
        {
            buttonCash.isEnabled = enabled;
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: length 4 to 16, an exact XNickData match,
    /// then each character for space or newline, font coverage and the allowed set. For example,
    /// "ab c" passes length and lookup, then 'a' and 'b' pass, and the space at position 3 returns
    /// NoSpace.
    /// </summary>
    private EnumInputValid InputValidate(string text)
    {
        if (text.Length < 4)
        {
            return EnumInputValid.TooShort;
        }
        if (text.Length > 16)
        {
            return EnumInputValid.TooLong;
        }
        XNickData xNickData = this.FindData<XNickData>(text);
        if (xNickData != null)
        {
            return EnumInputValid.XNick;
        }
        // A 1-based position of the current character, appended to the balloon text, e.g. "(3)"
        // for the third character.
        int position = 0;
        string characters = text;
        for (int i = 0; i < characters.Length; i++)
        {
            char c = characters[i];
            position++;
            if (c == ' ' || c == '\n')
            {
                Lw.Debug("Space character not allowed.");
                return EnumInputValid.NoSpace;
            }
            // The font check runs only when the label has a bitmap font with a dynamic font;
            // otherwise only the character-set test applies.
            if (labelName.bitmapFont != null)
            {
                Font font = labelName.bitmapFont.dynamicFont;
                if (font != null && !font.HasCharacter(c))
                {
                    Lw.Debug("Can't renderable, {0}({1})", c, (int)c);
                    balloon.Open(Localization.Get("ERROR_NICK_CHARACTER") + $"({position})");
                    return EnumInputValid.NoCharInfo;
                }
            }
            // Each character is tested alone against ASCII letters and digits, Hangul syllables,
            // kana ranges, full-width digits and letters, a CJK ideograph range, and the hyphen.
            if (!Regex.IsMatch(c.ToString(), "[a-zA-Z0-9가-힣ぁ-ゔゞァ-・ヽヾ゛゜ー０-９Ａ-ｚ一-龯\\-]"))
            {
                Lw.Debug("Regex not mathed, {0}", text);
                balloon.Open(Localization.Get("ERROR_NICK_CHARACTER") + $"({position})");
                return EnumInputValid.NoRegex;
            }
        }
        return EnumInputValid.Valid;
    }

    protected override void OnInit()
    {
        base.OnInit();
    }

    protected override void OnRelease()
    {
        base.OnRelease();
    }

    protected override void OnOpened()
    {
        base.OnOpened();
        // Sends NGUI's OnSelect message to focus the field; DontRequireReceiver avoids an error if
        // nothing handles it.
        input.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        // A free change with cancel visible is a non-first-login free change, which gets a hint
        // balloon; first login hides cancel and skips it.
        if (m_isFree && buttonCancel.IsActiveSelf())
        {
            balloon.Open(Localization.Get("INFO_NICK_CHANGE_FIRST"));
        }
    }

    public void OnChangedInput(UILabel label)
    {
        Lw.Debug("Input changed : {0} > {1}(Len:{2})", m_displayName, label.text, label.text.Length);
        m_displayName = label.text;
        // Only the lower bound is checked here; a name longer than 16 keeps the button enabled and
        // is rejected on click as TooLong.
        EnableButton(!string.IsNullOrEmpty(m_displayName) && m_displayName.Length >= 4);
    }

    public void OnClickButton()
    {
        // The same-name message shows only when a current name exists, so first login never hits
        // it.
        if (!string.IsNullOrEmpty(m_currentName) && m_currentName == m_displayName)
        {
            DlgMessageBox.Show(Localization.Get("INFO_NICK_CHANGE_ERR_1"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
            return;
        }
        // The paid path stops when PlayError.NotEnoughCookies(700L) returns true; the free path
        // skips this check.
        if (!m_isFree && PlayError.NotEnoughCookies(700L))
        {
            return;
        }
        EnumInputValid enumInputValid = InputValidate(m_displayName);
        switch (enumInputValid)
        {
            case EnumInputValid.Valid:
                // Disabling the button and entering NetWait before the request stops a second
                // click from sending another request; each callback undoes them.
                EnableButton(false);
                NetWait.Enter(this);
                UpdateUserTitleDisplayNameRequest updateUserTitleDisplayNameRequest = new UpdateUserTitleDisplayNameRequest();
                updateUserTitleDisplayNameRequest.DisplayName = m_displayName;
                PlayFabClientAPI.UpdateUserTitleDisplayName(updateUserTitleDisplayNameRequest, UpdateUserDataSuccess, UpdateUserDataError);
                break;
            case EnumInputValid.TooShort:
                DlgMessageBox.Show(Localization.Get("INFO_NICK_CHANGE_ERR_2"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
                break;
            case EnumInputValid.TooLong:
                DlgMessageBox.Show(Localization.Get("INFO_NICK_CHANGE_ERR_3"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
                break;
            case EnumInputValid.NoSpace:
                DlgMessageBox.Show(Localization.Get("INFO_NICK_CHANGE_ERR_4"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
                break;
            case EnumInputValid.NoCharInfo:
                DlgMessageBox.Show(Localization.Get("INFO_NICK_CHANGE_ERR_5"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
                break;
            case EnumInputValid.NoRegex:
                DlgMessageBox.Show(Localization.Get("INFO_NICK_CHANGE_ERR_6"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
                break;
            case EnumInputValid.XNick:
                DlgMessageBox.Show(Localization.Get("INFO_NICK_CHANGE_ERR_7"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
                break;
        }
    }

    public void UpdateUserDataSuccess(UpdateUserTitleDisplayNameResult result)
    {
        // The reply's DisplayName is used rather than m_displayName, so listeners get the value
        // the server holds.
        ChangedNickName = result.DisplayName;
        Result = DialogResult.Yes;
        GameEventArgs args = new GameEventArgs();
        args.Add("NickName", ChangedNickName);
        // Event 6 carries the new name under "NickName" before NetWait is released and the dialog
        // closes.
        SendEvent(6, args);
        NetWait.Exit(this);
        Close();
    }

    public void UpdateUserDataError(PlayFabError error)
    {
        NetWait.Exit(this);
        // The button comes back so the player can edit and retry; every PlayFab error shows the
        // same registered-nickname message.
        EnableButton(true);
        DlgMessageBox.Show(Localization.Get("SYS_ERR_RESITERED_NICKNAME"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
    }
}
