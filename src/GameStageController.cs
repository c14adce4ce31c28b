/*
 * Keeps three LandController views laid out as the previous, current and next stage, and slides
 * them sideways when the player moves between stages. OnInit loads the stage TIDs around the
 * user's current stage and records each land's starting x. Each move method checks that the target
 * stage is opened and slides two lands into their neighbour slots. It then rotates the three
 * references so the land leaving the screen becomes the far-side slot, and reloads that land.
 * m_stageData, which the move methods step from, is refreshed only in OnInit and on the
 * stage-changed event.
 */
using UnityEngine; using System; using System.Collections; using System.Collections.Generic; using DorroNo; using DataModel;
using DG.Tweening;

public class GameStageController : XBehaviour
{
	public LandController currLand;
	public LandController nextLand;
	public LandController prevLand;
	public EventLandController eventLand;

	/// <summary>
	/// Slot x positions captured once in OnInit; the land references rotate between slots, but
	/// these values stay the same.
	/// </summary>
	private float currMoveX;
	private float nextMoveX;
	private float prevMoveX;


	private PlayerStage m_currentStage;
	private StageData m_stageData;

	protected override void OnInit()
	{
		// Get current player stage and data
		m_currentStage = GameApp.User.GetCurrentPlayerStage();
		m_stageData = FindData<StageData>(m_currentStage.TID);

		// Set land dummy sprite
		currLand.SetDataSource(GameApp.User.CurrentStageTID);
		// Neighbour TIDs may fall outside the stage range; LandController.SetDataSource clamps
		// them, so at the first stage prevLand shows the same stage as currLand.
		prevLand.SetDataSource(GameApp.User.CurrentStageTID - 1);
		nextLand.SetDataSource(GameApp.User.CurrentStageTID + 1);
		prevMoveX = prevLand.transform.position.x;
		currMoveX = currLand.transform.position.x;
		nextMoveX = nextLand.transform.position.x;

		AddEventListener(GameEventID.PLAYER_STAGE_CHNAGED,	new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleActiveStageChanged));
		AddEventListener(GameEventID.PUZZLE_COUNT_CHANGED,	new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandlePuzzleCountChanged));
		AddEventListener(GameEventID.ENTER_EVENT_STAGE,		new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleEnterEventStage));
		AddEventListener(GameEventID.EXIT_EVENT_STAGE,		new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleExitEventStage));
	}

	private void HandleEnterEventStage (object sender, GameEventArgs e)
	{
		if (GameApp.IsContentDefined("EVENT_MAP"))
		{
			// The event stage TID comes from the EVENT_MAP define and is shown on the separate
			// eventLand, leaving the three slot lands untouched.
			int eventMapStageTID = (int)GameApp.GetDefine("EVENT_MAP").Value;
			var eventMapStageData = this.FindData<StageData>(eventMapStageTID);
			if (eventMapStageData != null)
			{
			}
			eventLand.SetDataSource(eventMapStageTID);

			Lw.Debug("Event stage activated - {0}", eventMapStageTID);
		}
	}

	private void HandleExitEventStage (object sender, GameEventArgs e)
	{
		// Clear
		eventLand.SetDataSource(0);
	}

	public void MoveNextStage()
	{
		var targetStage = GameApp.User.FindPlayerStage(m_stageData.TID + 1);
		if (targetStage == null || targetStage.IsOpened == false)
		{
			Lw.Warning("Can't move next stage. Check conditions.");
			return;
		}

		// The land in the previous slot is about to be reused as the next slot, so its sprites are
		// released first.
		prevLand.Unload();

		// Both tweens run for 0.5 s with OutExpo; the reference rotation below happens at once and
		// does not wait for them.
		currLand.transform.DOMoveX(prevMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();
		nextLand.transform.DOMoveX(currMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();

		// Current becomes previous, next becomes current, and the old previous land wraps around
		// to the next slot, where it is snapped without animation.
		var swap = prevLand;
		prevLand = null;
		prevLand = currLand;
		currLand = null;
		currLand = nextLand;
		nextLand = null;
		nextLand = swap;

		var pos = nextLand.transform.position;
		pos.x = nextMoveX;
		nextLand.transform.position = pos;

		// Example: moving from 400003 to 400004 loads 400005 into the reused next land.
		nextLand.SetDataSource(targetStage.TID + 1);
	}

	public void MovePrevStage()
	{
		var targetStage = GameApp.User.FindPlayerStage(m_stageData.TID - 1);
		if (targetStage == null || targetStage.IsOpened == false)
		{
			Lw.Warning("Can't move prev stage. Check conditions.");
			return;
		}

		nextLand.Unload();

		currLand.transform.DOMoveX(nextMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();
		prevLand.transform.DOMoveX(currMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();

		var swap = nextLand;
		nextLand = null;
		nextLand = currLand;
		currLand = null;
		currLand = prevLand;
		prevLand = null;
		prevLand = swap;

		var pos = prevLand.transform.position;
		pos.x = prevMoveX;
		prevLand.transform.position = pos;

		prevLand.SetDataSource(targetStage.TID - 1);
	}

	public void MovePrevTargetStage(int targetTID)
	{
		var oldTID = m_stageData.TID;
		var targetStage = GameApp.User.FindPlayerStage(targetTID);
		if (targetStage == null || targetStage.IsOpened == false)
		{
			Lw.Warning("Can't move target stage. Check conditions. StageTID : {0}", targetTID);
			return;
		}

		// The arbitrary target is loaded into prevLand before it slides to the centre, so the
		// centre shows targetTID even when it is several stages away.
		prevLand.SetDataSource(targetStage.TID);
		nextLand.Unload();

		currLand.transform.DOMoveX(nextMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();
		prevLand.transform.DOMoveX(currMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();

		var swap = nextLand;
		nextLand = null;
		nextLand = currLand;
		currLand = null;
		currLand = prevLand;
		prevLand = null;
		prevLand = swap;

		var pos = prevLand.transform.position;
		pos.x = prevMoveX;
		prevLand.transform.position = pos;

		prevLand.SetDataSource(targetStage.TID - 1);
	}

	public void MoveNextTargetStage(int targetTID)
	{
		var oldTID = m_stageData.TID;
		var targetStage = GameApp.User.FindPlayerStage(targetTID);
		if (targetStage == null || targetStage.IsOpened == false)
		{
			Lw.Warning("Can't move target stage. Check conditions. StageTID : {0}", targetTID);
			return;
		}

		// The target is loaded into nextLand before it slides in; the reused old previous land
		// then gets targetTID + 1.
		nextLand.SetDataSource(targetStage.TID);
		prevLand.Unload();

		currLand.transform.DOMoveX(prevMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();
		nextLand.transform.DOMoveX(currMoveX, 0.5f).SetEase( Ease.OutExpo ).Play();

		var swap = prevLand;
		prevLand = null;
		prevLand = currLand;
		currLand = null;
		currLand = nextLand;
		nextLand = null;
		nextLand = swap;

		var pos = nextLand.transform.position;
		pos.x = nextMoveX;
		nextLand.transform.position = pos;

		nextLand.SetDataSource(targetStage.TID + 1);
	}
	
	private void AsyncLoadStage(int stageID)
	{
	}

	private void HandleActiveStageChanged(object sender, GameEventArgs e)
	{
		// Keeps m_stageData in step with the user's current stage, so the next relative move
		// starts from the right TID.
		m_currentStage = GameApp.User.GetCurrentPlayerStage();
		m_stageData = FindData<StageData>(m_currentStage.TID);
	}

	private void HandlePuzzleCountChanged(object sender, GameEventArgs e)
	{
		var stage = GameApp.User.GetCurrentPlayerStage();
		var owning = stage.OwningPuzzlePieces;

		string fmt = Localization.Get("NOTICE_PUZZLE_GET_FMT", true);
		GameNotice.Show(string.Format(fmt, owning.Length), 2.3f);

		// 퍼즐을 다 모았으면 퍼즐북 창 띄우기.
		if (owning.Length < 9) return;

		// Once 9 or more pieces are owned, all panels are closed and the puzzle book is opened
		// through Invoke with zero delay instead of a direct call.
		EzPanel.CloseAll ();
		Invoke ("OpenPuzzleBook", 0f);
	}

	private void OpenPuzzleBook()
	{
		DlgPuzzleBook.Show();
	}
}
