/*
 * Tweens an NGUI widget's color to ended with DOTween, starting from whatever color it has when
 * Play runs. Target falls back to a widget on the same object, Start plays it when playOnStart is
 * set, and OnDestroy kills a running tween.
 */
using UnityEngine;
using DG.Tweening;

public class UIColorTween : MonoBehaviour
{
    public UIWidget target;
    public Color began = Color.white;
    public Color ended = Color.white;
    public float delay = 0;
    public bool playOnStart = true;
    public float duration = 0.5f;
    public Ease easing = Ease.Linear;

    private Tweener m_tweener;

    public void Play()
    {
        if (target == null)
        {
            return;
        }

        // Each call starts a new tween and keeps only the latest for OnDestroy to kill.
        m_tweener = DOTween.To(() => target.color, (c) => { target.color = c; }, ended, duration)
            .SetEase(easing).SetDelay(delay);
    }

    protected void Awake()
    {
        if (target == null)
        {
            target = GetComponent<UIWidget>();
        }
    }

    protected void Start()
    {
        if (playOnStart)
        {
            Play();
        }
    }

    protected void OnDestroy()
    {
        if (m_tweener != null && m_tweener.IsPlaying())
        {
            m_tweener.Kill();
        }

        m_tweener = null;
    }

    protected void OnValidate()
    {
        if (target == null)
        {
            target = GetComponent<UIWidget>();
        }
    }
}
