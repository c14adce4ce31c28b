/*
 * A speech bubble that opens with an icon and closes on a button click or after AutoCloseTime,
 * calling a listener once. Open sets the icon and activates the object. OnEnable plays the open
 * tween and, when it finishes, starts the idle tween and the auto-close coroutine. Close reverses
 * the open tween, deactivates the object and calls the stored listener. Dialog events hold off the
 * auto close while a menu is open.
 */
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class UnitSpeechBuble : XBehaviour
{
    #region - Members -

    public static readonly float kMaxAutoCloseTime = 5f;
    public static readonly float kMinAutoCloseTime = 2f;
    private float m_autoCloseTime = kMaxAutoCloseTime;

    private Coroutine m_coroutine;
    private bool m_isOpened = false;
    private bool m_isOpenedMenu = false;

    public UIButton buttonSelf;
    public UISprite iconSprite;
    public UITweener idleTween;
    public UITweener openTween;
    private UnityAction m_closedListener;

    #endregion

    #region - Property -

    public float AutoCloseTime
    {
        get { return m_autoCloseTime; }
        // Values are clamped to 2 to 5 seconds: 10 becomes 5, and 0.5 becomes 2.
        set { m_autoCloseTime = Mathf.Clamp(value, kMinAutoCloseTime, kMaxAutoCloseTime); }
    }

    public bool IsAutoClosed { get; set; }

    public bool IsOpened
    {
        get { return m_isOpened; }
    }

    #endregion

    #region - Methods -

    public void NotifyButtonClick()
    {
        Close();
    }

    public bool Open(string iconName, UnityAction closedListener)
    {
        if (m_isOpened)
        {
            Log.Warning("UnitSpeechBuble, already opened.");
            return false;
        }

        // The open flag and the listener are set before the hierarchy check, so if the object is
        // already active, false is returned while the bubble still counts as opened.
        m_isOpened = true;
        iconSprite.spriteName = iconName;
        IsAutoClosed = false;

        m_closedListener = closedListener;
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        else
        {
            Log.Warning("UnitSpeechBuble, already hierarchy activated.");
            return false;
        }

        return true;
    }

    protected override void OnInit()
    {
        // 메뉴가 열려 있는 동안 자동 닫힘을 미룸.
        AddEventListener(ET_DIALOG_OPENED, OnOpenMenu);
        AddEventListener(ET_DIALOG_CLOSED, OnCloseMenu);
    }

    protected override void OnRelease()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
    }

    private void Close()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }

        // A disabled button marks a close already under way, so a repeated call, such as a click
        // during the closing tween, returns after only stopping the timer.
        if (!buttonSelf.enabled) { return; }

        buttonSelf.enabled = false;
        idleTween.enabled = false;

        openTween.enabled = true;
        openTween.PlayReverse();
        // When the reverse tween finishes, the object is deactivated and the listener is called
        // once and then cleared, so a later Open starts with only its own listener.
        openTween.SetOnFinished(() =>
        {
            openTween.enabled = false;

            gameObject.SetActive(false);
            m_isOpened = false;

            if (m_closedListener != null)
            {
                m_closedListener();
                m_closedListener = null;
            }
        });
    }

    private System.Collections.IEnumerator CoActiveClose()
    {
        yield return new WaitForSeconds(AutoCloseTime);

        // After the delay, closing waits in 1 s steps while a dialog is open, so it happens up to
        // a second after the dialog closes.
        while (m_isOpenedMenu)
        {
            yield return new WaitForSeconds(1f);
        }

        IsAutoClosed = true;
        Close();
    }

    private void OnEnable()
    {
        // The button is enabled again here, which lets Close run for this opening.
        buttonSelf.enabled = true;

        openTween.enabled = true;
        openTween.PlayForward();
        openTween.SetOnFinished(() =>
        {
            openTween.enabled = false;

            idleTween.enabled = true;
            idleTween.PlayForward();

            // The auto-close timer starts only after the open tween finishes, so the bubble stays
            // up for the tween's length plus AutoCloseTime.
            m_coroutine = StartCoroutine(CoActiveClose());
        });
    }

    private void OnOpenMenu(object sender, GameEventArgs e)
    {
        m_isOpenedMenu = true;
    }

    private void OnCloseMenu(object sender, GameEventArgs e)
    {
        m_isOpenedMenu = false;
    }

    #endregion
}
