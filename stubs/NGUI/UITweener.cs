// Stand-in for NGUI's UITweener and its TweenAlpha/TweenPosition/TweenScale, and TypewriterEffect:
// an enabled tweener moves its factor from 0 to 1 (or back) over `duration` seconds of the
// simulated clock, applies from→to, then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;

    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool m_begun;
    float m_factor;
    float m_direction = 1f;

    protected void Start() { Update(); }

    protected void Update()
    {
        // NGUI's tweens ignore the time scale by default, and nothing here changes that.
        float delta = Time.unscaledDeltaTime;
        if (!m_begun)
        {
            // The first update after a (re)start only applies the current factor.
            delta = 0f;
            m_begun = true;
        }

        m_factor += duration == 0f ? m_direction : m_direction * delta / duration;
        if (duration == 0f || m_factor > 1f || m_factor < 0f)
        {
            m_factor = Mathf.Clamp01(m_factor);
            OnUpdate(m_factor);
            enabled = false;
            if (current != this)
            {
                var prev = current;
                current = this;
                EventDelegate.Execute(onFinished);
                current = prev;
            }
        }
        else OnUpdate(m_factor);
    }

    public void PlayForward() { Play(true); }
    public void PlayReverse() { Play(false); }

    public void Play(bool forward)
    {
        m_direction = forward ? 1f : -1f;
        if (!enabled)
        {
            enabled = true;
            m_begun = false;
        }
        Update();
    }

    /// <summary>Puts the tween back at its start (the end when playing in reverse) and applies it.</summary>
    public void ResetToBeginning()
    {
        m_begun = false;
        m_factor = m_direction < 0f ? 1f : 0f;
        OnUpdate(m_factor);
    }

    public void SetOnFinished(EventDelegate.Callback del) { SetOnFinished(new EventDelegate(del)); }

    public void SetOnFinished(EventDelegate del)
    {
        onFinished.Clear();
        onFinished.Add(del);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        var rect = GetComponent<UIRect>();
        if (rect != null) rect.alpha = Mathf.Lerp(from, to, factor);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

/// <summary>Reveals the label's text a few characters a second; isActive until all of it shows.</summary>
[RequireComponent(typeof(UILabel))]
public class TypewriterEffect : MonoBehaviour
{
    public int charsPerSecond = 20;

    UILabel m_label;
    string m_fullText = "";
    float m_offset;
    bool m_active;
    bool m_reset = true;

    public bool isActive { get { return m_active; } }

    protected void OnEnable()
    {
        m_reset = true;
        m_active = true;
    }

    /// <summary>Starts over with the label's current text.</summary>
    public void ResetToBeginning()
    {
        m_reset = true;
        m_active = true;
        Update();
    }

    protected void Update()
    {
        if (!m_active) return;
        if (m_reset)
        {
            m_reset = false;
            m_offset = 0f;
            m_label = GetComponent<UILabel>();
            m_fullText = m_label.text;
        }
        else m_offset += Mathf.Max(1, charsPerSecond) * Time.unscaledDeltaTime;

        int shown = Mathf.Min(m_fullText.Length, (int)m_offset);
        m_label.text = m_fullText.Substring(0, shown);
        if (shown >= m_fullText.Length) m_active = false;
    }
}
