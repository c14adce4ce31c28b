using System;
using UnityEngine;
using DorroNo;
using DataModel;
using Spine.Unity;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.Events;

/// <summary>
/// 튜토리얼 텍스트 상자
/// </summary>
public class TutorialText : XBehaviour
{
	/// <summary>
	/// 넘어가는 버튼. 없어 질 수 있어야 함.
	/// </summary>
	public GameObject next;
	
	/// <summary>
	/// 설명 이미지. 없어 질 수 있어야 함
	/// </summary>
	public GameObject image;
	
	/// <summary>
	/// 설명 텍스트.
	/// </summary>
	public UILabel labelDesc;
	
	/// <summary>
	/// 설명 이미지 UI2DSprite.
	/// </summary>
	public UI2DSprite spriteDesc;
	
	/// <summary>
	/// 글 천천히 표시 object.
	/// </summary>
	public TypewriterEffect typewriter;
	
	/// <summary>
	/// 유닛 part.
	/// </summary>
	public SkeletonAnimation spine;

	//============================================================
	// Attributes
	//============================================================
	
	/// <summary>
	/// 다이얼로그가 닫혔을 때 실행할 Action.
	/// </summary>
	private UnityAction m_onClosed;
	
	/// <summary>
	/// 캐싱한 UIPanel
	/// </summary>
	private UIPanel m_panel;
	
	/// <summary>
	/// 몇번째 표시인지.
	/// </summary>
	private int m_descIndex;
	
	/// <summary>
	/// 강의 데이터
	/// </summary>
	private TutorialLectureData m_lectureData;
	
	//============================================================
	// Method
	//============================================================
	/// <summary>
	/// 초기화
	/// </summary>
	protected override void OnInit ()
	{
		m_panel = GetComponent<UIPanel> ();
	}

	/// <summary>
	/// Unity:: Start
	/// </summary>
	protected void Start ()
	{	
		// The listener is added in Start, so taps sent before the first frame are not handled.
		AddEventListener (EventID.NotifyTutorialText, HandleTapTutorialTextBox);
		if (m_panel != null) {
			m_panel.alpha = 0.0f;
		}
		if (spine != null && spine.skeleton != null) {
			// Starts transparent so that FadeUnit can fade the unit in.
			spine.skeleton.a = 0.0f;
		}
	}

	protected void FixedUpdate ()
	{
		// Checked on every FixedUpdate: the next button shows only when the typewriter is not
		// running.
		next.SetActive (!typewriter.isActive);
	}

	public void SetDataSource (int lectureTID, UnityAction onClosed = null)
	{
		m_onClosed = onClosed;

		m_lectureData = FindData<TutorialLectureData> (lectureTID);

		if (m_lectureData == null) {
			Lw.Warning ("Tutorial Lecture Data is null. TID : {0}", lectureTID);
			
			return;
		}
		
		m_descIndex = 0;
	}

	/// <summary>
	/// 텍스트 상자 보이게
	/// </summary>
	public void Open ()
	{
		m_panel.FadeIn (Consts.TutorialPopupFadeTime);
		FadeUnit ();
		// The first page is shown at once. Later pages come from taps.
		nextContent ();
	}

	/// <summary>
	/// 텍스트 상자 감추기
	/// </summary>
	private void Close ()
	{
		m_panel.FadeOut (Consts.TutorialPopupFadeTime);
		if (spine != null) {
			// The unit is destroyed explicitly, together with this object.
			Destroy (spine.gameObject);
		}
		if (m_onClosed != null) {
			// The close listener runs before this object is destroyed.
			m_onClosed ();
		}
		
		Destroy (gameObject);
	}

	/// <summary>
	/// 유닛 가져오기.
	/// </summary>
	private void FadeUnit ()
	{
		if (spine == null || spine.skeleton == null) {
			return;
		}

		spine.skeleton.a = 0.0f;
		var w = new DOSetter<float> ((x)=>spine.skeleton.a = x);
		// Fades in over 0.35 s after a 0.35 s delay, so the unit is fully visible 0.7 s after
		// Open.
		DOTween.To (w, 0.0f, 1.0f, 0.35f).SetEase (Ease.Linear).SetDelay (0.35f);
	}

	/// <summary>
	/// 텍스트 박스 탭 : 탭했을 때 ->  몇번 눌러서 단어 끝내고, 다음번 눌렀을 때 ->  다음 페이지로.
	/// </summary>
	private void HandleTapTutorialTextBox (object sender, GameEventArgs e)
	{
		if (typewriter.isActive == true) {
			// A tap while typing only speeds it up to 60 chars/s. A tap after typing ends moves to
			// the next page.
			typewriter.charsPerSecond = 60;
			return;
		} else {
			nextContent ();
		}
	}

	/// <summary>
	/// 다음 설명 보여주기
	/// </summary>
	private void nextContent ()
	{
		if (m_lectureData.DescKeys == null) {
			Close ();
			return;
		}
		int count = m_lectureData.DescKeys.Count;
		// Moving past the last description key closes the box.
		if (m_descIndex >= count ) {
			Close ();
			return;
		}
		
		// The speed is reset to 20 chars/s on every page, undoing any tap speed-up.
		typewriter.charsPerSecond = 20;
		int descId = (int)m_lectureData.DescKeys [m_descIndex];
		string desc = GetTextDescription (descId);
		labelDesc.text = desc;
		// The index advances before the image lookup, so the early return below cannot skip it.
		m_descIndex++;
		
		// 타이핑 리셋
		typewriter.ResetToBeginning ();
		
		// 그림이 있으면 
		if (m_lectureData.Imgkeys != null) {
			for (int i = 0; i < m_lectureData.Imgkeys.Count; i++) {
				int imageId = (int)m_lectureData.Imgkeys [i];
				// An image shows only when an image key equals the current description id, and the
				// first match wins. Otherwise the image is hidden below.
				if (imageId == descId) {
					string imageName = GetImageDescription (imageId);
					spriteDesc.sprite2D = ResourceManager.LoadSprite (imageName);
					
					image.SetActive (true);
					
					TweenScale tween = image.GetComponent<TweenScale> ();
					if (tween != null) {
						tween.ResetToBeginning ();
						tween.PlayForward ();
					}
					return;
				}
			}
		}
		
		image.SetActive (false);
	}
	
	//============================================================
	// Metohds
	//============================================================
	
	/// <summary>
	/// 해당하는 Description 문자열을 가져옵니다.
	/// </summary>
	/// <returns>Localization 처리된 문자열.</returns>
	/// <param name="tid">Tutorial Lecture ID.</param>
	private string GetTextDescription (int tid)
	{
		// The key is "<tid>_Desc", the same format TutorialQuest uses.
		string key = tid + "_Desc";
		return Localization.Get (key);
	}
	
	/// <summary>
	/// 해당하는 이미지 이름 문자열을 가져옵니다.
	/// </summary>
	/// <returns>Localization 처리된 문자열.</returns>
	/// <param name="tid">Tutorial Lecture ID.</param>
	private string GetImageDescription (int tid)
	{
		string key = tid + "_Img";
		return Localization.Get (key);
	}
}
