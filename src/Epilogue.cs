/*
 * Shows a four-clip Spine sequence in a skin chosen by the current language, then destroys the
 * object. A click starts each odd-numbered clip, and when that clip ends the next one starts on
 * its own. The click handler, the completion handler and SetAnimation share the clip counter, the
 * touch flag and the collider state.
 */
using UnityEngine;
using UnityEngine.Events;

using Spine.Unity;
using Spine;

using DorroNo;

public class Epilogue : XBehaviour
{
    public GameObject next;

    /// <summary>
    /// Member order is play order, and every name must exist as a clip, because SetAnimation casts
    /// the counter to this enum and plays its name.
    /// </summary>
    enum epilogueName 
    { 
        play_1,
        play_1_1,
        play_2,
        play_1_2,
    }

    BoxCollider m_collider;
    SkeletonAnimation m_animation;

    UnityAction m_onClosed;

    public void SetDataSource(
        UnityAction onClosed)
    {
        m_onClosed = onClosed;
    }

    string GetLanguageSkinName()
    {
        if(Localization.language == "Kr")
        {
            return "kr";
        }
        else if (Localization.language == "Jp")
        {
            return "jp";
        }
        else
        {
            return "us";
        }
    }

    protected override void OnInit()
    {
        base.OnInit();

        m_collider = GetComponent<BoxCollider>();

        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.Initialize(true);
        m_animation.skeleton.SetSkin(GetLanguageSkinName());
        m_animation.state.Complete += HandleSpineAnimationComplete;        
    }

    protected override void OnRelease()
    {
        base.OnRelease();

        if(m_onClosed != null)
        {
            m_onClosed();
        }
    }

    bool m_canTouch;
    int m_index;
    protected void OnClick()
    {
        if (m_canTouch)
        {
            m_canTouch = false;
            m_collider.enabled = false;

            SetAnimation();
        }
    }   

    private void HandleSpineAnimationComplete(TrackEntry entry)
    {
        m_animation.state.ClearTrack(0);

        m_canTouch = true;
        next.SetActive(true);

        // An odd counter means the clip that just ended chains on. Trace: a click plays play_1_1
        // (1) and its end starts play_2 (2); the next click plays play_1_2 (3), and its end raises
        // the counter to 4, which destroys the object.
        if (m_index % 2 == 1)
        {
            SetAnimation();
        }
        else
        {
            m_collider.enabled = true;
        }
    }

    void SetAnimation()
    {
        m_index++;
        if (m_index > 3)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            next.SetActive(false);

            epilogueName name = (epilogueName)m_index;
            string nameStr = name.ToString();

            m_animation.state.SetAnimation(0, nameStr, false);
        }
    }
}
