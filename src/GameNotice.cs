/*
 * Shows short toast messages: the widget fades in over 0.35 seconds, holds for the given duration,
 * fades out, and the label shakes its scale as it appears. A new message replaces the current one
 * and restarts the fade.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using DorroNo;

[RequireComponent(typeof(UIWidget))]
public class GameNotice : XBehaviour
{
    private UIRect m_widget;
    public UILabel m_label;

    private Coroutine m_coroutine;

    /// <summary>
    /// Uses the first GameNotice found in the scene; with none, the message falls back to an OK
    /// message box.
    /// </summary>
    public static void Show(string message, float duration = 2.3f)
    {
        GameNotice obj = FindObjectOfType<GameNotice>();

        if (obj != null)
        {
            obj.ShowText(message, duration);
        }
        else
        {
            Log.Warning("GameNotice object not found.");

            DlgMessageBox.Show(message, MessageBoxType.Ok);
        }
    }

    protected override void OnInit()
    {
        m_widget = GetComponent<UIRect>();
        // Starts hidden until a message is shown.
        m_widget.alpha = 0f;
    }

    protected override void OnRelease()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }
    }

    IEnumerator CoShowText(string message, float duration)
    {
        const float FadeDuration = 0.35f;

        yield return m_widget.FadeIn(FadeDuration, Ease.Linear).WaitForCompletion();

        yield return new WaitForSeconds(duration);

        yield return m_widget.FadeOut(FadeDuration, Ease.Linear).WaitForCompletion();

        m_coroutine = null;
    }

    public void ShowText(string message, float duration)
    {
        m_label.text = message;

        // Cancelling the running fade restarts the timing, so the new message gets its full
        // duration.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
            m_coroutine = null;
        }

        m_coroutine = StartCoroutine(CoShowText(message, duration));

        m_label.transform.DOShakeScale(0.35f, 0.1f, 5, 90f, true).OnComplete(() =>
        {
            m_label.transform.localScale = Vector3.one;
        });
    }
}
