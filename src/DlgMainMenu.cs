/*
 * Drives the main menu overlay. Open activates it and plays the opening animation, and Close hides
 * its widgets and reports whether the tab group still shows a notice mark. Event handlers act only
 * while the menu is active: they switch pages, close on request, or close when the puzzle book
 * returns Yes.
 */
using UnityEngine;
using System.Collections;
using System;
using DataModel;
using DorroNo;


[RequireComponent(typeof(Animator))]
public partial class DlgMainMenu : XBehaviour
{
	public Animator	OpenTween;
	public UITapGroup TapGroup;
	public UIWidget[] Widgets;

	public int pageIndex = 0;

	protected override void OnInit()
	{
		AddEventListener(EventID.Game.PuzzlePopupClosed, HandlePuzzleBookClosed);
		//메뉴 닫기.
		AddEventListener(EventID.Game.CloseMenu, HandleCloseMenu);
		//페이지 변경.
		AddEventListener(EventID.Game.PageChanged, HandleChangePage);
		//페이지 버튼 눌렀음.
		AddEventListener(EventID.Game.PageButtonTapped, HandleTapPageButton);
	}


	//4. Close
	public void Close()
	{
		//알파처리 해준다.
		for (int i = 0; i < Widgets.Length; i++)
		{
			// Every widget is set to zero alpha before the object is deactivated.
			Widgets[i].alpha = 0.0f;
		}
		this.gameObject.SetActive(false);



		bool hasMark = TapGroup.GetIsMarkOn();
		// Listeners read "HasNoticeMark", which comes from the tab group's current mark state.
		SendEvent(EventID.MenuClosed, new GameEventArgs() { { "HasNoticeMark", hasMark } });
	}


	IEnumerator WaitForFinisehOpenTween()
	{
		// Waits for the open animation to stop playing, then frees unused assets and forces a
		// garbage collection.
		yield return new WaitWhile(() => OpenTween.IsPlaying());

		Resources.UnloadUnusedAssets();

		System.GC.Collect();
	}

	//2. 연다.
	public void Open(int pageIndex = -1)
	{
		this.gameObject.SetActive(true);
		OpenTween.enabled = true;
		OpenTween.Play("MenuOpen", 0, 0);

		// Stopping by name first cancels a wait left over from an earlier Open, so only one
		// cleanup runs per opening.
		StopCoroutine("WaitForFinisehOpenTween");
		StartCoroutine("WaitForFinisehOpenTween");

		//#1. !-1일 경우 페이지 지정 가능.
		if (pageIndex != -1)
		{
			this.pageIndex = pageIndex;
			TapGroup.ChangeTapPage(pageIndex);
		}

	}

	protected void OnClick()
	{
		Close();
	}


	void SetActivePageButton(bool isActive, int pageIndex)
	{
		TapGroup.SetActiveTapButton(isActive, pageIndex);
	}




	void HandlePuzzleBookClosed(object sender, GameEventArgs e)
	{
		if (!gameObject.activeSelf)  return;

		DlgPuzzleBook tutorial = sender as DlgPuzzleBook;
		if (tutorial.Result == EzDialog.DialogResult.Yes)
		{
			Close();
		}

	}

	void HandleChangePage(object sender, GameEventArgs e)
	{
		if (!gameObject.activeSelf)  return;

		this.pageIndex = e.GetValue<int>("PageIndex");
		TapGroup.ChangeTapPage(pageIndex);
	}


	void HandleCloseMenu(object sender, GameEventArgs e)
	{
		if (!gameObject.activeSelf)  return;

		Close();
	}

	void HandleTapPageButton(object sender, GameEventArgs e)
	{
		// Records the tapped page even while the menu is inactive, unlike the other handlers.
		this.pageIndex = e.GetValue<int>("PageIndex");
	}
}
