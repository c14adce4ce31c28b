/*
 * Shows how many puzzle pieces the current stage owns and opens the puzzle book on tap. The count
 * is refreshed at init and on every piece-count or active-stage change event, and mining a piece
 * shakes the HUD.
 */
using UnityEngine;
using DorroNo;
using DG.Tweening;

public class UCHudPuzzle : XBehaviour
{
	public UILabel labelPuzzleCount;

	protected override void OnInit() {
		// 퍼즐 숫자 업데이트 이벤트 처리.
		AddEventListener(EventId.PuzzleCountUpdated, HandlePuzzleCountUpdated);
		AddEventListener(EventId.ActiveStageChanged, HandleActiveStageChanged);

		// 퍼즐 채굴 이벤트 처리.
		AddEventListener(EventId.PuzzlePieceMined, HandlePuzzleMined);

		// 퍼즐 숫자 갱신.
		UpdatePuzzleCount();
	}

	protected override void OnRelease() {
	}

	// 버튼을 누르면 퍼즐북 (다이얼로그)를 오픈함.
	public void OnNotifyButtonClick() {
		DlgPuzzleBook.Show();
	}
	
	private void UpdatePuzzleCount() {
		PlayerStage playerStage = GameApp.User.GetCurrentPlayerStage();
		if (playerStage == null)
			return;

		int pieceCount = playerStage.OwningPuzzlePieces.Length;
		// Nine pieces fill the book page, so any count of 9 or more reads "MAX"; for example, 4
		// owned pieces show "4/9".
		if (pieceCount < 9) {
			labelPuzzleCount.text = string.Format("{0}/9", playerStage.OwningPuzzlePieces.Length);
		}
		else {
			labelPuzzleCount.text = "MAX";
		}
	}

	#region Event
	private void HandlePuzzleCountUpdated(object sender, GameEventArgs e) {
		UpdatePuzzleCount();
	}

	private void HandleActiveStageChanged(object sender, GameEventArgs e) {
		UpdatePuzzleCount();
	}

	private void HandlePuzzleMined(object sender, GameEventArgs e) {
		transform.DOShakeScale(0.5f, 0.4f).OnComplete(
			delegate() {
				// Puts the scale back after the shake, so a finished shake leaves the HUD at its
				// normal size.
				transform.localScale = Vector3.one;
			});
	}
	#endregion
}
