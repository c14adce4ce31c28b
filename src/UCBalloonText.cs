/*
 * Text balloon that pops in by scaling from 0.01 to 1 with DOTween, types its text with a
 * typewriter effect and closes itself after duration seconds. Start hides it at its small scale.
 * Open can be called again while it is showing, and it restarts both the animation and the close
 * timer.
 */
using UnityEngine;

using DG.Tweening;
using HedgehogTeam.EasyTouch;
using DorroNo;
using DorroNo.External;
using DataModel;

public class UCBalloonText : MonoBehaviour
{
    public UILabel label;
    public TypewriterEffect eff;
    public UIWidget rootWidget;
    public float duration = 5f;

    public void Start()
    {
        transform.localScale = Vector3.one * 0.01f;
        rootWidget.alpha = 0f;
    }

    public void OnDestroy()
    {
        // Kills any running tween so none keeps running on a destroyed transform.
        transform.DOKill();
    }

    public void Open(string text)
    {
        label.text = text;

        // Stops a running close or open tween before resetting the scale, so calling Open again
        // restarts cleanly.
        transform.DOKill();
        transform.localScale = Vector3.one * 0.01f;
        transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        rootWidget.alpha = 1f;

        eff.ResetToBeginning();

        // Cancels a pending Close from the last Open. A duration of 0 or less keeps the balloon
        // open until Close is called.
        CancelInvoke("Close");
        if (duration > 0)
            Invoke("Close", duration);
    }

    public void Close()
    {
        transform.DOKill();
        // The balloon stays visible while it shrinks for 0.3 s and only drops to zero alpha when
        // the tween completes.
        transform.DOScale(0.01f, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            rootWidget.alpha = 0f;
        });
    }
}
