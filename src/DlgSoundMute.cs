/*
 * Shows two toggles for background music and sound effects, stored as PlayerPrefs ints under mute
 * keys, where a toggle that is on means not muted. OnInit loads the saved values into the toggles
 * while m_canChanged is false, so those assignments are not written back. OnOpened enables the
 * handlers. A change is saved only when it differs from the stored value, and a music change also
 * sends MUTE_BACKGROUND_MUSIC_STATUS_CHANGED.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using DorroNo;

public class DlgSoundMute : EzDialog
{
    private bool m_muteBGM;
    private bool m_muteSFX;
    /// <summary>
    /// False from OnInit until OnOpened, so the toggle handlers ignore the values set during
    /// initialization.
    /// </summary>
    private bool m_canChanged;

    public UIToggle toggleBGM;
    public UIToggle toggleSFX;

    public static void Show(UnityAction<EzDialog> closeListener = null)
    {
        DlgSoundMute dlg = EzUI.OpenDialog<DlgSoundMute>("CP_DlgSound", closeListener);
        dlg.SetDataSource(new Hashtable());
    }

    public override void SetDataSource(Hashtable dataSource)
    {
    }

    protected override void OnInit()
    {
        base.OnInit();
        m_canChanged          = false;
        toggleBGM.value  = !GetMute("MuteBackgroundMusic");
        toggleSFX.value  = !GetMute("MuteSoundEffect");
    }

    protected override void OnOpened()
    {
        base.OnOpened();
        m_canChanged = true;
    }

    protected override void OnOpening()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_ON);
    }

    protected override void OnClosing()
    {
        SendEvent((int)GameEventId.UI_TOUCHBLOCK_OFF);
    }

    private bool GetMute(string soundtype)
    {
        // A missing key counts as not muted.
        if (!PlayerPrefs.HasKey(soundtype))
            return false;

        int value = PlayerPrefs.GetInt(soundtype, 0);
        // Any positive stored value counts as muted.
        return value > 0;
    }

    private void SetMute(string soundtype, bool value)
    {
        if (value)
            PlayerPrefs.SetInt(soundtype, 1);
        else
            PlayerPrefs.SetInt(soundtype, 0);

        // Only the music key sends an event; the effects key is only stored.
        if (soundtype == "MuteBackgroundMusic")
        {
            this.SendEvent((int)GameEventId.MUTE_BACKGROUND_MUSIC_STATUS_CHANGED);
        }
    }

    public void OnChangeMusic(UIToggle toggle)
    {
        if (!m_canChanged)
            return;
        if (toggle == null)
            return;
        m_muteBGM = !toggle.value;
        bool savedValue = GetMute("MuteBackgroundMusic");
        // Writes only when the new mute state differs from the stored one.
        if (savedValue != m_muteBGM)
        {
            SetMute("MuteBackgroundMusic", m_muteBGM);
        }
    }

    public void OnChangeSound(UIToggle toggle)
    {
        if (!m_canChanged)
            return;
        if (toggle == null)
            return;
        m_muteSFX = !toggle.value;
        bool savedValue = GetMute("MuteSoundEffect");
        if (savedValue != m_muteSFX)
        {
            SetMute("MuteSoundEffect", m_muteSFX);
        }
    }
}
