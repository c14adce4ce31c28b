using System;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DataModel;


/// <summary>
/// 튜토리얼 미션을 위한 UI 다이얼로그.
/// </summary>
public class TutorialMission : XBehaviour
{
	/// <summary>
	/// 버블 텍스트
	/// </summary>
	public GameObject bubble;
	
    /// <summary>
    /// 미션 수락 버튼
    /// </summary>
    public GameObject accept;
	
    /// <summary>
    /// 미션 완료 버튼
    /// </summary>
    public GameObject complete;
	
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
	/// 버튼 버블이 클릭됨
	/// </summary>
	public void OnNotifyButtonBubble ()
	{
		// 이벤트 보내고
		SendEvent (EventID.TutorialOpenMissionPopup);
		
		// 이 버튼은 꺼지고
		bubble.SetActive (false);
		
		// 미션 수락버튼을 켜기
		PerformWithDelay (Consts.TutorialPopupFadeTime, () => {
			// The accept button appears only after a fade-time delay, after the bubble hides.
			accept.SetActive (true);
		});
	}

	/// <summary>
	/// 미션 수락버튼이 클릭됨
	/// </summary>
	public void OnNotifyButtonAccept ()
	{
        // 체크
        if (m_isClicked || m_isFading)
        {
            return;
        }
        m_isClicked = true;

        // 이벤트 보내고
        GameEventArgs ee = new GameEventArgs(new object[] { });
		// Accepting always reports a daily mission.
		ee.Add ("MissionType", MissionType.DailyMission);
		SendEvent (EventID.TutorialAcceptMission, ee);
		
		// 이 버튼 꺼지고
		accept.SetActive (false);

		// 닫기
		Close ();
	}

	/// <summary>
	/// 미션 클리어 버튼이 클릭됨
	/// </summary>
	public void OnNotifyButtonComplete ()
	{
        // 체크
        if (m_isClicked || m_isFading)
        {
            return;
        }
        m_isClicked = true;
		
		// 이벤트 보내고
		SendEvent (EventID.TutorialFinishMission);
		
		// 이 버튼 꺼지고
		complete.SetActive (false);
		
		// 닫기
		Close ();
	}
	
	//============================================================
	// Metohds
	//============================================================
	
	/// <summary>
	/// 튜토리얼 열기
	/// </summary>
	public void Open (int tutorialCategory, bool isOpenMenu, UnityAction onClosed = null)
	{
        // 중복해서 요청하지 못하도록
        if (m_isFading)
        {
            return;
        }
        // A second Open during the fade is dropped, including its listener.
        m_isFading = true;

        // 나타나고
        m_panel.FadeIn(Consts.TutorialPopupFadeTime);

        // 이벤트 기억해 줘야지
        m_onClosedListener = onClosed;

        // 바로 메뉴가 맨 앞에 나와야 하는 경우인지 이벤트 날려서 확인
        if (isOpenMenu)
        {
            // Sent right away, not after the fade, so the menu comes forward while this panel
            // fades in.
            SendEvent(EventID.TutorialOpenMenu);
        }

		// 카테고리에 따른 보여주기
		PerformWithDelay (Consts.TutorialPopupFadeTime, () => {
            // 마무리
            m_isFading = false;

            // m_isFading clears in the same callback that shows the buttons, so no button can be
            // used before the fade-in ends.
            switch (tutorialCategory) {
            case TutorialCategory.Daily_mission_pop_up: {
                // 미션 팝업이 열려 있으면 바로 수락버튼
                DlgMission dlmg = FindObjectOfType<DlgMission>();
                // If a mission dialog already exists, the bubble step is skipped and the accept
                // button shows directly.
                bool dailyMissionOpen = (dlmg != null);
                if (dailyMissionOpen) {
                    accept.SetActive(true);
                } else {
                    // 미션 팝업이 닫혀 있으면 버튼 보여주기
                    bubble.SetActive(true);
                }
                break;
            }
                
            case TutorialCategory.Clear_mission: {
                // 완료 버튼 보여주기
                complete.SetActive(true);
                break;
            }
            }
		});
	}
	
	/// <summary>
	/// 튜토리얼 닫기
	/// </summary>
	private void Close ()
	{
        // 중복해서 요청하지 못하도록
        if (m_isFading)
        {
            return;
        }
        m_isFading = true;

        // 사라지고
        m_panel.FadeOut(Consts.TutorialPopupFadeTime);

        // 페이드 끝나고 알려주기
        PerformWithDelay(Consts.TutorialPopupFadeTime, () => {
			m_isFading = false;
			
			if (m_onClosedListener != null) {
				m_onClosedListener ();
			}
			
			// The close listener runs before the object is destroyed.
			Destroy (gameObject);
		});
	}
}
