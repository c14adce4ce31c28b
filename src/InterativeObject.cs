/*
 * Drives a tappable sprite through an open, idle, tap and close cycle using DOTween scale tweens.
 * OnInit wires the button but leaves it disabled. Start grows the sprite from zero and, once that
 * finishes, enables the button and starts an endless punch-scale loop. A tap stops the loop,
 * unhooks the click, shrinks the sprite to zero and calls OnClosed when the shrink ends. OnClick
 * runs on the next frame.
 */
using DorroNo;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 엔트리 메뉴에서 사용. 클릭하면 어딘가 튀어나오는 별
/// </summary>
[RequireComponent(typeof(UIButton), typeof(UIBasicSprite))]
[System.Obsolete("Use Interactive Behaviour")]
public abstract class InterativeObject : XBehaviour
{
    private UIBasicSprite m_sprite;
    private UIButton m_button;
    private EventDelegate m_event;
    private Tweener m_loopTween;

    protected virtual void OnInitialized()
    {

    }

	/// <summary>
	/// 오브젝트 초기화
	/// </summary>
	protected sealed override void OnInit()
	{
        // Subclass setup runs before the components are cached.
        OnInitialized();

        m_event = new EventDelegate(OnTapButteon);
        m_sprite = GetComponent<UIBasicSprite>();
        m_button = GetComponent<UIButton>();
        m_button.onClick.Add(m_event);
        // Disabled until the opening tween completes, so the object cannot be tapped while it is
        // growing.
        m_button.enabled = false;
	}

    /// <summary>
    /// 오브젝트 정리
    /// </summary>
    protected override void OnRelease()
    {
        m_button = null;
        m_sprite = null;
        m_event = null;
        m_loopTween = null;
    }

    protected virtual void OnOpening()
    {

    }

    protected virtual void OnOpened()
    {

    }

    protected virtual void OnClick()
    {

    }

    protected virtual void OnClosed()
    {

    }

    private void OnCloseTweenEnded()
    {
        OnClosed();
    }

    private void OnTapButteon()
    {
        // Stops the idle loop so it does not fight the closing scale tween.
        m_loopTween.Kill();

        // Unhooking the delegate here makes the tap handler run only once per object.
        m_button.onClick.Remove(m_event);
        m_sprite.transform.DOScale(0.0f, 0.25f).SetEase(Ease.InBack).OnComplete(OnCloseTweenEnded).Play();

        PerformNextFrame(delegate
        {
            OnClick();
            m_button.enabled = false;
        });
    }
    
    private void OnOpenTweenEnded()
    {
        m_button.enabled = true;
        // Loops forever (-1) until killed on tap.
        m_loopTween = m_sprite.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 1, 2, 1f).SetLoops(-1).Play();
        OnOpened();
    }
    
    protected void Start()
    {
        OnOpening();
        // Relies on m_sprite already being set by OnInit.
        m_sprite.transform.DOScale(0, 0.5f).From().SetEase(Ease.OutBack).OnComplete(OnOpenTweenEnded).Play();
    }
}
