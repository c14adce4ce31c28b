/*
 * Controls a UI panel that holds the special unit and current drill images. The panel starts fully
 * transparent, fades in on BeginGame or EnterHiddenRuby, and is hidden at once on TutorialSkip.
 * Picture enable and disable events show or hide the two objects, and drill or stage changes
 * reload their sprites from data tables.
 */
using DorroNo;
using UnityEngine;
using DG.Tweening;
using DataModel;

public class UIObjectManager : XBehaviour {
	private UIPanel m_panel;

	public GameObject UISpecialUnit;
	public GameObject UICurrDrill;	

	protected override void OnInit() {
		m_panel = GetComponent<UIPanel>();
		m_panel.alpha = 0;

		AddEventListener(GameEventEnum.BeginGame, HandleApearUIObejct);		
		AddEventListener(GameEventEnum.EnterHiddenRuby, HandleApearUIObejct);		
		AddEventListener(GameEventEnum.TutorialSkip, HandleDisapearUIObejct);		

		AddEventListener(GameEventEnum.UnitPictureEnable, HandleUCSpecialUnitEnable);				
		AddEventListener(GameEventEnum.UnitPictureDisable, HandleUCSpecialUnitDisable);				
		AddEventListener(GameEventEnum.DrillPictureEnable, HandlePageDrillEnable);
		AddEventListener(GameEventEnum.DrillPictureDisable, HandlePageDrillDisable);
		AddEventListener(GameEventEnum.ActiveDrillChanged, HandleActiveDrillChanged);
		AddEventListener(GameEventEnum.ActiveStageChanged, HandleActiveStageChanged);
    }
	
	void HandleApearUIObejct(object sender, GameEventArgs e) {
		 // Fades the panel alpha in over half a second with linear easing.
		 DOTweenEx.FadeIn(m_panel, 0.5f, Ease.Linear);
	}

	void HandleDisapearUIObejct(object sender, GameEventArgs e) {
    	m_panel.alpha = 0;
	}

	void HandleUCSpecialUnitEnable(object sender, GameEventArgs e) {
		if(UISpecialUnit == null) {
			return;
		}

		UISpecialUnit.SetActive(true);
		UpdateSpecialUnit();
	}

	void HandleUCSpecialUnitDisable(object sender, GameEventArgs e) {
		if(UISpecialUnit != null) {
			UISpecialUnit.SetActive(false);
		}
	}

	/// <summary>
	/// Returns when no drill object is assigned; otherwise moves it to the event's "ObjectPos" and
	/// re-arms its tween around that spot.
	/// </summary>
	void HandlePageDrillEnable(object sender, GameEventArgs e) {
		if(UICurrDrill == null) {
			return;
		}

		var pos = e.GetValue<Vector3>("ObjectPos");
		UICurrDrill.transform.position = pos;

		// TweenPosition를 쓰기위해 localPosition 값 얻기
		var  localPos = UICurrDrill.transform.localPosition;
		var twp = UICurrDrill.GetComponent<TweenPosition>();		
		// Bob range is relative to the new local position: a local y of 100 tweens between 104 and
		// 90.
		twp.from = new Vector3(localPos.x, localPos.y + 4.0f, localPos.z);		
		twp.to = new Vector3(localPos.x, localPos.y - 10.0f, localPos.z);
		twp.enabled = true;
		
		UpdateDrill();

		UICurrDrill.SetActive(true);
	}

	void HandlePageDrillDisable(object sender, GameEventArgs e) {
		if(UICurrDrill != null) {
			UICurrDrill.SetActive(false);
		}
	}

	void HandleActiveDrillChanged(object sender, GameEventArgs e) {
		UpdateDrill();
	}

	void HandleActiveStageChanged(object sender, GameEventArgs e) {
		UpdateSpecialUnit();		
	}

	/// <summary>
	/// Returns without change when the sprite component or the drill data is missing; UICurrDrill
	/// itself must be assigned.
	/// </summary>
	void UpdateDrill() {
		var ren = UICurrDrill.GetComponent<UI2DSprite>();
		if(ren == null) {
			return;
		}

		var drillData = FindData<DrillData>(GameApp.User.Drill.TID);
		if(drillData == null) {
			return;
		}
		ren.sprite2D = ResourceManager.LoadSprite(drillData.Icon);
	}
	
	/// <summary>
	/// Looks up the current stage's SpecialUnitID and shows that unit's icon; a missing stage, unit
	/// data or sprite component leaves the image unchanged.
	/// </summary>
	void UpdateSpecialUnit() {
		var stage = this.FindData<StageData>(GameApp.User.CurrentStageTID);
		if (stage == null) {
			return;
		}

		var unitTID = stage.SpecialUnitID;
		var unitData = this.FindData<UnitData>(unitTID);
		if (unitData == null) {
			return;
		}

		var ren = UISpecialUnit.GetComponent<UI2DSprite>();
		if (ren == null) {
			return;
		}

		ren.sprite2D = ResourceManager.LoadSprite(unitData.Icon);		
	}
}
