using System;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

public class TutorialUseItem : XBehaviour
{
    public GameObject dynamite;

	//============================================================
	// Attributes
	//============================================================

    /// <summary>
    /// 캐싱한 UIPanel
    /// </summary>
	private UIPanel m_panel;
	/// <summary>
	/// 다이얼로그가 닫혔을 때 실행할 Action.
	/// </summary>
	private UnityAction m_onClosedListener;
    /// <summary>
    /// 페이드 중에는 중복해서 열거나 닫지 않도록
    /// </summary>
    private bool m_isFading;
    /// <summary>
    /// 한번만 눌리게
    /// </summary>
    private bool m_isClicked;

	
	//============================================================
	// UnityEvent
	//============================================================

	/// <summary>
	/// 초기화
	/// </summary>
	protected override void OnInit ()
	{
		// The panel is cached here because Start and both fades use it.
		m_panel = GetComponent<UIPanel> ();
    }

	/// <summary>
	/// Unity:: Start
	/// </summary>
	protected void Start ()
	{
        // 처음엔 alpha가 0이 되도록
        m_panel.alpha = 0.0f;
        m_isFading = false;
        m_isClicked = false;
	}
	
	//============================================================
	// Notification
	//============================================================
	
	/// <summary>
	/// 다이너마이트 사용 버튼이 클릭됨
	/// </summary>
	public void OnNotifyUseDynamite ()
	{
        // 체크
        if (m_isClicked || m_isFading)
        {
            return;
        }
        m_isClicked = true;

        // 아이템을 사용하고
        SendEvent (EventID.TutorialUseDynamite);
		
		// 닫기
		Close ();
	}
	
	//============================================================
	// Metohds
	//============================================================
	
	/// <summary>
	/// 튜토리얼 열기
	/// </summary>
	public void Open (int tutorialCategory, bool isOpenedMenu, UnityAction onClosed = null)
	{
        // There is no duplicate-open guard. The fade flag blocks the dynamite click until the
        // fade-in ends.
        m_isFading = true;

        // 나타나고
        m_panel.FadeIn (Consts.TutorialPopupFadeTime);

		// 페이드 끝나고 알려주기
		PerformWithDelay (Consts.TutorialPopupFadeTime, () => {
            m_isFading = false;
        });
        
		// 이벤트 받아 놓기
		m_onClosedListener = onClosed;
        
		// 메뉴가 맨 앞에 나와야 하는 경우인지 이벤트 날려서 확인
		if (isOpenedMenu)
		{
			// 메뉴 버튼을 열기
			SendEvent(EventID.TutorialOpenMenu);
		}

    }
	
	/// <summary>
	/// 튜토리얼 닫기
	/// </summary>
	private void Close ()
	{
        // 이벤트 리스너 삭제해, 다시 표현될 때 입력 막히지 않도록
        RemoveEventListeners();

        // 닫기 시작
        if (m_isFading)
        {
            // The event listeners were already removed above, even when this close is dropped.
            return;
        }
        m_isFading = true;

        // 사라지고
        m_panel.FadeOut (Consts.TutorialPopupFadeTime);

		// 페이드 끝나고 알려주기
		PerformWithDelay (Consts.TutorialPopupFadeTime, () => {
            m_isFading = false;

			if (m_onClosedListener != null) {
				// The close listener runs before the object is destroyed.
				m_onClosedListener ();
			}
			
			Destroy (gameObject);
		});
	}
}
