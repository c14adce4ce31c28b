using System;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;

/// <summary>
/// 튜토리얼을 위한 Menu item. 
/// </summary>
public class TutorialMenuItem : XBehaviour
{
	/// <summary>
	/// 메뉴 버튼
	/// </summary>
	public GameObject menubutton;

	/// <summary>
	/// 유닛 누르기
	/// </summary>
	public GameObject tapUnit;
	/// <summary>
	/// 유닛 교환하기
	/// </summary>
	public GameObject exchangeUnit;
	/// <summary>
	/// 드릴 누르기
	/// </summary>
	public GameObject tapDrill;
	/// <summary>
	/// 드릴 레벨업 하기
	/// </summary>
	public GameObject levelUpDrill;
	/// <summary>
	/// 창고 누르기
	/// </summary>
	public GameObject tapCargo;
	/// <summary>
	/// 창고 업그레이드
	/// </summary>
	public GameObject upgradeCargo;
    /// <summary>
    /// 광물 팔기
    /// </summary>
    public GameObject sellingCargoOres;
    /// <summary>
    /// 모든 광물 팔기
    /// </summary>
    public GameObject sellingAllOres;
    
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
	/// 튜토리얼 category
	/// </summary>
	private int m_category;
	/// <summary>
	/// tap인지 key 인덱스
	/// </summary>
	private int m_tapIndex;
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
		// The panel is cached here because Start and every fade use it.
		m_panel = GetComponent<UIPanel> ();
	}

	/// <summary>
	/// Unity:: Start
	/// </summary>
	protected void Start ()
	{
		// 처음엔 alpha가 0이 되도록. 페이드 플래그도 끔
		m_panel.alpha = 0.0f;
		m_isFading = false;
		m_isClicked = false;
	}

	//============================================================
	// Notification
	//============================================================

	/// <summary>
	/// 메뉴 클릭됨
	/// </summary>
	public void OnNotifyTapMenu ()
	{
		// 튜토리얼 메뉴 알리기
		SendEvent (EventID.TutorialNotifyMenu);
	
		// menu item 끄기 (어차피 타일느 튜토리얼 버튼 켜짐)
		menubutton.SetActive (false);
        // The stored tap index is reused, and the items are redrawn in menu mode for the current
        // category.
        UpdateActiveItem(true, m_tapIndex);
	}

	/// <summary>
	/// 유닛 탭 클릭됨
	/// </summary>
	public void OnNotifyTapUnit ()
	{
		// menu item 탭 이벤트 보내기
		int eventid = (int)EventID.TutorialTapMenuItem;
		GameEventArgs ee = new GameEventArgs (new object[]{ });
		// PageIndex is 0 for the unit tab, 1 for drill and 2 for cargo, matching the three tap
		// handlers.
		ee.Add ("PageIndex", 0);
		SendEvent (eventid, ee);

		// 보기 수정
		tapUnit.SetActive (false);
		exchangeUnit.SetActive (true);
	}

	/// <summary>
	/// 드릴 탭 클릭됨
	/// </summary>
	public void OnNotifyTapDrill ()
	{
		// menu item 탭 이벤트 보내기
		int eventid = (int)EventID.TutorialTapMenuItem;
		GameEventArgs ee = new GameEventArgs (new object[]{ });
		ee.Add ("PageIndex", 1);
		SendEvent (eventid, ee);

		// 보기 수정
		tapDrill.SetActive (false);
		levelUpDrill.SetActive (true);  
	}

	/// <summary>
	/// 창고 탭 클릭됨
	/// </summary>
	public void OnNotifyTapCargo ()
	{
		// menu item 탭 이벤트 보내기
		int eventid = (int)EventID.TutorialTapMenuItem;
		GameEventArgs ee = new GameEventArgs (new object[]{ });
		ee.Add ("PageIndex", 2);
		SendEvent (eventid, ee);

		// 보기 수정
		tapCargo.SetActive (false);
        // Categories other than these two leave the cargo tab with no pointer shown.
        switch (m_category) {
        case TutorialCategory.Cargo_expansion:
            upgradeCargo.SetActive(true);
            break;
        case TutorialCategory.Chapter2_selling: sellingCargoOres.SetActive(true);
            break;
        }
    }

	/// <summary>
	/// 탭 유닛 : 유닛 교환 버튼 클릭됨
	/// </summary>
	public void OnNotifyExchangeUnit ()
	{
		// 플래그 체크해서 한번만 누르기
		if (m_isClicked || m_isFading) {
			return;
		}

        // 유닛 데이터가없거나, 이미 교환 완료되었으면 넘어가기 
        DataModel.StageData stageData = FindData<DataModel.StageData> (GameApp.User.CurrentStageTID);
		// If there is no stage data, no special unit, or the unit is already exchanged, no event
		// is sent. The tutorial still closes below.
		if (stageData != null) {
			PlayerSpecialUnit specialUnit = GameApp.User.FindPlayerSpecialUnit (stageData.SpecialUnitID);
			if (specialUnit != null && specialUnit.IsExchanged == false) {
                // 유닛 교환 진행
				m_isClicked = true;
				SendEvent (EventID.TutorialExchangeSpecialUnit);
			}
		}

		// 닫기
		Close ();
	}

	/// <summary>
	/// 드릴 탭 : 드릴 레벨업!
	/// </summary>
	public void OnNotifyDrillLevelUp ()
	{
		// 플래그 체크해서 한번만 누르기
		if (m_isClicked || m_isFading) {
			return;
		}
		m_isClicked = true;

		// 이벤트 보내고
		SendEvent (EventID.TutorialLevelupDrill);
		
		// 닫기
		Close ();
	}

	/// <summary>
	/// 창고 탭 : 창고 업그레이드
	/// </summary>
	public void OnNotifyUpgradeCargo ()
	{
		// 플래그 체크해서 한번만 누르기
		if (m_isClicked || m_isFading) {
			return;
		}
		m_isClicked = true;
		
		// 이벤트 보내고
		SendEvent (EventID.TutorialUpgradeCargo);
		
		// 닫기
		Close ();
	}

	/// <summary>
	/// 창고 탭 : Sell 버튼 클릭
	/// </summary>
	public void OnNotifySellCargoOres ()
	{
        // 플래그 체크해서 한번만 누르기
        if (m_isClicked) {
            // This handler does not close. The sell-all pointer appears 0.5 s after the sell
            // dialog opens, and OnNotifySellCargoAllOres closes the tutorial.
            return;
        }
        m_isClicked = true;

        // 버튼 화살표 삭제
        DlgSellOres.Show (null);
        sellingCargoOres.SetActive (false);

        // 창 표시 나타나고 딜레이
        PerformWithDelay (0.5f, () => {
            // 보여주고
            sellingAllOres.SetActive (true);
        });
    }

	/// <summary>
	/// 창고 탭 : 전체 판매 버튼 클릭
	/// </summary>
	public void OnNotifySellCargoAllOres ()
	{
        // 버튼을 누르면 강제로 전체 판매
        DlgSellOres dlg = FindObjectOfType<DlgSellOres>();
        if (dlg != null) {
            // The tutorial closes even if no sell dialog is found.
            dlg.OnNotifySellAllOres();
        }
        // 닫기
        Close();
    }

	//============================================================
	// Metohds
	//============================================================

	/// <summary>
	/// 튜토리얼 열기
	/// </summary>
	public void Open (int tutorialCategory, bool menu, int tapIndex, UnityAction onClosed = null)
	{
		// 페이드 중이면 패스
		if (m_isFading) {
			// An Open call made during a fade is dropped entirely, including its category, tap
			// index and listener.
			return;
		}
		m_isFading = true;

		// 나타나고
		m_panel.FadeIn (Consts.TutorialPopupFadeTime);

		// 페이드 끝나고 알려주기
		PerformWithDelay (Consts.TutorialPopupFadeTime, () => {
			m_isFading = false;
		});

		// 이벤트 전달
		m_onClosedListener = onClosed;

		// 카테고리 세팅하고
		m_category = tutorialCategory;
		// 탭인지 메뉴인지, 어떤 메뉴 탭인지
		m_tapIndex = tapIndex;
		UpdateActiveItem (menu, tapIndex);
	}

	/// <summary>
	/// 튜토리얼 닫기
	/// </summary>
	private void Close ()
	{
		// 페이드 중이면 패스
		if (m_isFading) {
			// A close requested during a fade is dropped. The click flag set by the caller stays
			// set.
			return;
		}
		m_isFading = true;

		// 사라지고
		m_panel.FadeOut (Consts.TutorialPopupFadeTime);

		// 페이드 끝나고 알려주기
		PerformWithDelay (Consts.TutorialPopupFadeTime, () => {
			m_isFading = false;
			
			if (m_onClosedListener != null) {
				m_onClosedListener ();
			}
			
			// The close listener runs before the object is destroyed.
			Destroy (gameObject);
		});
	}

	/// <summary>
	/// 해당하는 아이템 표시
	/// </summary>
	private void UpdateActiveItem (bool menu, int tapIndex)
	{
		// 모두 끄기
		menubutton.SetActive (false);
		// Every pointer is hidden first, so at most one is ever visible.
		tapUnit.SetActive (false);
		exchangeUnit.SetActive (false);
		tapDrill.SetActive (false);
		levelUpDrill.SetActive (false);
		tapCargo.SetActive (false);
        upgradeCargo.SetActive(false);
        sellingCargoOres.SetActive(false);
        sellingAllOres.SetActive(false);

        // 메뉴 아니면 한개만
        if (menu == false) {
			// Outside menu mode only the menu button shows. Its tap comes back through
			// OnNotifyTapMenu.
			menubutton.SetActive (true);
			return;
		}

		// 메뉴면 카테고리에 따른 보여주기
		switch (m_category) {
			// 드릴 레벨업
		case TutorialCategory.Drill_levelup: {
			// If the matching tab is not open, the tab pointer shows. If it is already open, the
			// action pointer appears after 0.3 s. Unlisted categories show nothing.
			if (tapIndex != TutorialMenuType.Drill) {
				tapDrill.SetActive (true);
			} else {
				PerformWithDelay (0.3f, () => {
					levelUpDrill.SetActive (true);
				});
			}
			break;
		}
			
			// 유닛 교체
		case TutorialCategory.Chapter2_specialunit: {
			if (tapIndex != TutorialMenuType.Unit) {
				tapUnit.SetActive (true);
			} else {
				PerformWithDelay (0.3f, () => {
					exchangeUnit.SetActive (true);
					
				});
			}
			break;
		}
			
			// 창고 확장
		case TutorialCategory.Cargo_expansion: {
			if (tapIndex != TutorialMenuType.Cargo) {
				tapCargo.SetActive (true);
			} else {
				PerformWithDelay (0.3f, () => {
                    upgradeCargo.SetActive(true);
                });
			}
			break;
		}
			
			// 1-10 광석팔기
		case TutorialCategory.Chapter2_selling: {
			if (tapIndex != TutorialMenuType.Cargo) {
				tapCargo.SetActive (true);
			} else {
				PerformWithDelay (0.3f, () => {
                    sellingCargoOres.SetActive(true);
                });
			}
			break;
		}
		}
	}
}
