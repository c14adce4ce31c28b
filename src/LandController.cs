/*
 * Shows one stage as a land: a top sprite, a deco spine and two LandBrick layers. brickUp shows
 * the active brick, and brickDown carries the next one during the transition. SetDataSource clamps
 * and loads a stage TID, fills brickUp from the stage's current brick and starts gas effects.
 * Every instance listens to the same events, but brick progress and effects act only on the land
 * showing the user's current stage. All of it pauses while an event stage is active.
 */
using UnityEngine; using System; using System.Collections; using System.Collections.Generic; using DorroNo; using DataModel;
using DG.Tweening;

public class LandController : XBehaviour
{
	public LandBrick brickDown;
	public LandBrick brickUp;
	
	public LandDeco deco;
	public UI2DSprite top;
	
	private PlayerStage m_currentStage;
	private StageData m_stageData;
	
	/// <summary>
	/// Local resting point of brickDown; ProgressNextBrick places it here and then tweens it in
	/// from y = -568.
	/// </summary>
	private Vector3 m_brickDownEndedPosition;
	private bool m_isPlayingEventStage;

	protected override void OnInit()
	{
		// Register event from game
		AddEventListener(GameEventID.BRICK_INDEX_CHANGED,	new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleBrickIndexChanged));
		AddEventListener(GameEventID.OBSTACLE_HIT,			new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleObstacleHit));
		AddEventListener(GameEventID.HERO_GROUND_ATTACK,	new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleObstacleHit));
		AddEventListener(GameEventID.PLAYER_STAGE_CHNAGED,	new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleActiveStageChanged));
		AddEventListener(GameEventID.ENTER_EVENT_STAGE,		new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleEnterEventStage));
		AddEventListener(GameEventID.EXIT_EVENT_STAGE,		new UnityEngine.Events.UnityAction<object, GameEventArgs>(HandleExitEventStage));
		m_brickDownEndedPosition = new Vector3(-2f, -166f, 0f);
	}

	protected override void OnRelease()
	{
	}

	public void SetDataSource(int stageTID)
	{
		// Clamps to stage TIDs 400001..400013, so a neighbour request for 400000 or 400014 shows
		// the first or last stage.
		if (stageTID < 400001) stageTID = 400001;
		else if (stageTID > 400013) stageTID = 400013;

		// initialize
		FieldInitialize();

		// set data
		m_stageData = FindData<StageData>(stageTID);
		// With no stage data, effects stop and sprites are released; m_stageData stays null, so
		// the event handlers ignore this land.
		if (m_stageData == null)
		{
			this.StopFx ();
			Unload();
			return;
		}
		m_currentStage = GameApp.User.FindPlayerStage(stageTID);
		// The brick index is read from the player's progress for this land's stage, not from the
		// user's current stage.
		var brickIndex = m_currentStage.CurrentBrick.Index;
		Lw.Debug("DataSource: {0}", m_currentStage.CurrentBrick);

		// load and set sprite
		top.sprite2D = ResourceManager.LoadSprite(m_stageData.LandImageName);
		deco.SetDataSource(m_stageData);
		
		BrickData brickData = ExportEx.GetBrickInfo (m_stageData, brickIndex);
		if (brickData != null)
		{
			SetBrickData (brickUp, brickData);
		}

		TryActiveBrickFx();
	}
	
	public void Unload()
	{
		UnloadTexture(top);
		
		brickUp.UnloadSprites();
		brickDown.UnloadSprites();
	}

	private void FieldInitialize()
	{
		m_stageData = null;
		m_currentStage = null;
	}

	private void ProgressNextBrick()
	{
		SendEvent (GameEventID.BRICK_INDEX_MOVE_START);

		var nextBrickIndex = m_currentStage.CurrentBrick.Index;
		BrickData brickData = ExportEx.GetBrickInfo (m_stageData, nextBrickIndex);
		
		SetBrickData(brickDown, brickData);
		
		brickDown.transform.localPosition = m_brickDownEndedPosition;
		// From() makes the move start at y = -568 and bounce to -166 over 0.5 s; BRICK_INDEX_MOVED
		// is sent when it lands.
		brickDown.transform
		.DOLocalMoveY(-568f, 0.5f)
			.From()
			.SetEase( Ease.OutBounce )
			.OnComplete (()=> 
			{
				SendEvent (GameEventID.BRICK_INDEX_MOVED);
			});
		brickDown.transform.localScale = Vector3.one;

		// Scale likewise grows from 0.25 to 1 over the same 0.5 s.
		brickDown.transform
			.DOScale(0.25f, 0.5f)
			.From()
			.SetEase( Ease.OutCubic );

		brickDown.SetAlpha(0f);
		brickDown.FadeIn(0.4f);

		brickUp.SetAlpha(1f);
		// brickUp waits 0.2 s and fades for 0.3 s, ending as the drop does; the callback moves the
		// new brick onto brickUp so brickDown can be unloaded and reused.
		brickUp.FadeOut(0.3f, 0.2f, Ease.Linear, ()=>
		{
			SetBrickData (brickUp, brickData);
			brickUp.SetAlpha (1f);
			brickDown.UnloadSprites ();
			TryActiveBrickFx ();
		});
	}

	private void SetBrickData(LandBrick brick, BrickData data)
	{
		// Each type toggles the obstacle and gas layers; an unlisted type toggles nothing but
		// still gets a brick sprite.
		switch (data.BrickType)
		{
		case (int)BrickType.ORE:
			brick.SetActiveObstacle (false);
			brick.SetActiveGasDeco (false);
			break;
		case (int)BrickType.OBSTACLE:
			brick.SetActiveGasDeco (false);
			brick.SetActiveObstacle (true);
			brick.SetObstacleSprite (data.ImageIndex);
			break;
		case (int)BrickType.GAS:
			brick.SetActiveObstacle (false);
			brick.SetActiveGasDeco (true); // Active gas's decoration object
			brick.SetGasDecoSprite ();
			break;
		case (int)BrickType.GAS_PREV:
			brick.SetActiveObstacle (false);
			brick.SetGasSprite (data.ImageIndex); // Set gas's real image
			brick.SetActiveGasDeco (false);
			break;
		}

		// GAS_PREV is skipped because SetGasSprite already put the gas image in the brick layer,
		// and SetBrickSprite would unload it.
		if (data.BrickType != (int)BrickType.GAS_PREV)
		{
			brick.SetBrickSprite (data.ImageIndex);
		}
	}
	
	private void UnloadTexture(UI2DSprite target)
	{
		if (target.sprite2D != null)
		{
			target.sprite2D = null;
			// Unlike LandBrick, the top sprite is released by clearing the reference and asking
			// Unity to unload all unused assets.
			Resources.UnloadUnusedAssets ();
		}
	}

	private void TryActiveBrickFx()
	{
		if (m_stageData == null || m_isPlayingEventStage)
		{
			this.StopFx ();
			return;
		}

		// Only the land showing the user's current stage plays gas effects; the neighbour lands
		// stop theirs.
		if (GameApp.User.CurrentStageTID != m_stageData.TID)
		{
			this.StopFx ();
			return;
		}

		int activectBrickIndex = m_currentStage.CurrentBrick.Index;
		BrickData brickData = ExportEx.GetBrickInfo (m_stageData, activectBrickIndex);

		if (brickData.BrickType == (int)BrickType.GAS)
		{
			// The IsPlayFx check keeps an effect already running under that key from restarting on
			// every call.
			if (!this.IsPlayFx("prev_gas"))
				this.PlayFx ("fx_gas_eff_s", "prev_gas");
		}
		else if (brickData.BrickType == (int)BrickType.GAS_PREV)
		{
			if (!this.IsPlayFx("gas"))
				this.PlayFx ("fx_gas_eff", "gas");
		}
		else
			this.StopFx ();
	}

	private void HandleEnterEventStage (object sender, GameEventArgs e)
	{
		m_isPlayingEventStage = true;
	}

	private void HandleExitEventStage (object sender, GameEventArgs e)
	{
		m_isPlayingEventStage = false;
	}

	private void HandleBrickIndexChanged(object sender, GameEventArgs e)
	{
		if (m_stageData == null || m_isPlayingEventStage) return;

		if (GameApp.User.CurrentStageTID == m_stageData.TID)
		{
			ProgressNextBrick();
		}
	}

	private void HandleObstacleHit(object sender, GameEventArgs e)
	{
		if (m_stageData == null || m_isPlayingEventStage) return;
		// OBSTACLE_HIT and HERO_GROUND_ATTACK both arrive here; any event other than OBSTACLE_HIT
		// plays the lighter ground flash.
		if (e.EventID == GameEventID.OBSTACLE_HIT)
		{
			brickUp.PlayDynamiteHitFx();
		}
		else
		{
			brickUp.PlayHeroGroundHitFx();
		}
	}

	private void HandleActiveStageChanged(object sender, GameEventArgs e)
	{
		TryActiveBrickFx();
	}
}
