/*
 * Drives the player's in-game character. Init records the starting local position, loads the unit
 * asset and subscribes to game events; once the instance loads, the hero's skin, the equipped
 * drill sprite and a stage-specific idle loop are applied. Later events toggle fever, refresh the
 * drill, relay ground hits, walk the unit on retry taps and create or destroy looping candy
 * effects.
 */
using UnityEngine;
using DorroNo;
using DataModel;
using Google.Protobuf.Collections;

using Spine;
using DG.Tweening;

/// <summary>
/// 인게임상의 유닛
/// </summary>
public class GameUnit : UnitBase {
	public UnitSpeechBuble speechBuble;
	public EventPrefabFactory backFx;
	public EventPrefabFactory frontFx;

	/// <summary>
	/// Captured in OnLoaded; while it is null, ChangeEquipDrill does nothing.
	/// </summary>
	SpineSpriteAttachment m_attachment;
	Vector3 m_startPosition;

	/// <summary>
	/// Non-null while shown, so repeated EnabledCandy events don't spawn duplicates.
	/// </summary>
	GameObject m_loopCandyFxFront;
	GameObject m_loopCandyFxBack;

	/// <summary>
	/// Set by OnFeverTime and cleared by OffFeverTime; OnWalkComplete reads it to choose the fever
	/// state over idle.
	/// </summary>
	public bool IsFeverTime { get; private set; }

	public bool IsFlip
	{
		get
		{
			return Skeleton.flipX;
		}
	}

	protected override void OnInit() {
		base.OnInit();

		m_startPosition = transform.localPosition;
		LoadAsset(100001);
		AddEventListener(GameEventEnum.ActiveDrillChanged, HandleDrillChanged);
		AddEventListener(GameEventEnum.SpineGroundHit, HandleSpineGroundHit);
		AddEventListener(GameEventEnum.OnFeverTime, HandleFeverBegan);
        AddEventListener(GameEventEnum.OffFeverTime, HandleFeverEnded);
		AddEventListener(GameEventEnum.TapRetry, HandleTapRetry);
		AddEventListener(GameEventEnum.EnabledCandy, HandleEnabledCandy);
		AddEventListener(GameEventEnum.DisabledCandy, HandleDisabledCandy);
	}

	protected override void OnRelease() {
		if(m_loopCandyFxFront != null) {
			Destroy(m_loopCandyFxFront);
			m_loopCandyFxFront = null;
		}
		base.OnRelease();
	}

	protected override string GetAssetName(int TID) {
		// 스킨이 바뀌면, 광석 위치가 틀어질 수 있으므로 기본으로..
		var unitData = this.FindData<UnitData>(TID);
		if (unitData == null) {
			return null;
		}
		return unitData.Prefab;
	}

    public void SetSkin( int skinTID )
    {
         // TID 0 falls back to the skin named "1"; an unknown TID leaves the current skin
         // unchanged.
         if(skinTID == 0)
         {
            Animation.Skeleton.SetSkin("1");
            return;
         }

		var skinData = this.FindData<SkinData>(skinTID);
		if(skinData != null)
        {
            Animation.Skeleton.SetSkin(skinData.SpineSkinName);
        }
    }

	/// <summary>
	/// m_attachment must be captured before ChangeEquipDrill is called, because that method returns
	/// early without it.
	/// </summary>
	protected override void OnLoaded(GameObject instance) {
		SetSkin(GameApp.User.Hero.UsingSkinTID);
		m_attachment = instance.GetComponent<SpineSpriteAttachment>();
		ChangeEquipDrill();
	
		var sm = GetComponentInChildren<UnitStateMachine>();
		if(sm != null)
		{
			var newIdle = sm.ChangeLoopStateFromCurrentStage();
			sm.IdleStateName = newIdle.ToString();
		}

	}

	protected override void OnStart() {
	}

	protected override void OnWalkComplete() {
			var sm = GetComponentInChildren<UnitStateMachine>();
			if(sm != null)
			{
		  		if(IsFeverTime)
				{
					sm.ChangeState(EnumUnitState.Feaver);				
				}
				else
				{
					// Undoes the stage loop idle chosen in OnLoaded before returning to idle.
					sm.IdleStateName = sm.InitialIdleStateName;
					sm.ReturnToIdleState();
				}
			}
	}
	
	void ChangeEquipDrill() {
		if (m_attachment == null) {
			return;
		}
		var id = GameApp.User.Drill.TID;
		var data = FindData<DrillData>(id);
		var sprite = ResourceManager.LoadSprite(data.Sprite);
		if (sprite == null) {
			Lw.Warning("Equip failed - Drill not found. {0}", id);
			return;
		}
		m_attachment.UpdateAttachment("Layer 1", sprite);
		Lw.Trace("Equip drill changed - {0}", id);
	}

		/// <summary>
		/// Tweens both effect factories to the same x over 1.5 seconds, so the effects follow the
		/// unit's walk.
		/// </summary>
		void MoveFx(float x) {
			backFx.transform.DOLocalMoveX(x, 1.5f);
			frontFx.transform.DOLocalMoveX(x, 1.5f);
		}
		
		public void HandleSpineGroundHit(object sender, GameEventArgs e) {
			// Relays the Spine ground-hit event as UnitGroundHit for other listeners.
			SendEvent(GameEventEnum.UnitGroundHit);
		}
		
		void HandleFeverBegan(object sender, GameEventArgs e) {
			IsFeverTime = true;
		}
		
		void HandleFeverEnded(object sender, GameEventArgs e) {
			IsFeverTime = false;
		}

		void HandleDrillChanged(object sender, GameEventArgs e) {
			ChangeEquipDrill();
		}
		

		/// <summary>
		/// Toggles between two spots. Example: start x 0 and unit at x -50: the gap of 50 exceeds
		/// 5, so it turns flipped and walks back to the start; at x 0 the gap is 0, so it turns
		/// unflipped and walks to x -50, keeping its current y and z.
		/// </summary>
		void HandleTapRetry(object sender, GameEventArgs e) {
			var cur = transform.localPosition;
			if (Mathf.Abs(m_startPosition.x - cur.x) > 5) {
				Skeleton.flipX = true;
				WalkTo(m_startPosition);
				MoveFx(m_startPosition.x);
			}
			else {
				Skeleton.flipX = false;
				var move = cur;
				move.x = m_startPosition.x - 50;
				WalkTo(move);
				MoveFx(move.x);
			}
		}

		void HandleEnabledCandy(object sender, GameEventArgs e) {
			if (m_loopCandyFxFront == null) {
				m_loopCandyFxFront = frontFx.GenerateByName("LoopCandyFxFront");
			}
			if (m_loopCandyFxBack == null) {
				m_loopCandyFxBack = backFx.GenerateByName("LoopCandyFxBack");
			}
		}

		void HandleDisabledCandy(object sender, GameEventArgs e) {
			Destroy(m_loopCandyFxFront);
			m_loopCandyFxFront = null;
			Destroy(m_loopCandyFxBack);
			m_loopCandyFxBack = null;
		}
	
}
