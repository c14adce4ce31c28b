/*
 * Places flash and picture effects for UI objects, using each event's "ObjectFxPos" value.
 * Level-up events spawn a new flash every time. The unit and drill picture effects are created
 * once and afterwards only shown or hidden by their enable and disable events.
 */
using DorroNo;
using UnityEngine;

public class UIObjectFxManager : XBehaviour {
	public Transform DoubleTrans;
	public Transform HalfTrans;

	public GameObject PrefabPictureFx;
	public GameObject PrefabFlashFx;

	GameObject m_pictureUnit;
	GameObject m_pictureDrill;

	protected override void OnInit() {
		AddEventListener(GameEventEnum.UpgradeUIButton, HandleTapLevelUpButton);
		AddEventListener(GameEventEnum.UnitPictureEnable, HandlePageUnitEnable);
		AddEventListener(GameEventEnum.UnitPictureDisable, HandlePageUnitDisable);
		AddEventListener(GameEventEnum.DrillPictureEnable, HandlePageDrillEnable);
		AddEventListener(GameEventEnum.DrillPictureDisable, HandlePageDrillDisable);
	}
	
	void HandleTapLevelUpButton(object sender, GameEventArgs e) {
		var trans = this.cachedTransform;

		// nitro timer(Buff)는 다른 위치에 있음
		if(sender.GetType() == System.Type.GetType("UCStageSpecialUnit")) {
			trans = HalfTrans;
		}

		var ObjectFxPos = e.GetValue<Vector3>("ObjectFxPos");
	
		var fxObj = GameObject.Instantiate(PrefabFlashFx, trans);
		fxObj.transform.position = ObjectFxPos;
	}
	

	void HandlePageUnitEnable(object sender, GameEventArgs e) {
		var ObjectFxPos = e.GetValue<Vector3>("ObjectFxPos");

		// The position is applied only on creation; later enable events reactivate the existing
		// effect where it was and ignore the new ObjectFxPos.
		if(m_pictureUnit == null) {
			m_pictureUnit = GameObject.Instantiate(PrefabPictureFx, this.cachedTransform);
			m_pictureUnit.transform.position = ObjectFxPos;
		}
		else {
			m_pictureUnit.SetActive(true);
		}
	}

	void HandlePageUnitDisable(object sender, GameEventArgs e)
	{
		if(m_pictureUnit != null)
		{
			m_pictureUnit.SetActive(false);
		}
	}

	void HandlePageDrillEnable(object sender, GameEventArgs e) {
		var ObjectFxPos = e.GetValue<Vector3>("ObjectFxPos");

		// Same create-once rule as the unit picture: a second enable reuses this object without
		// moving it.
		if(m_pictureDrill == null) {
			m_pictureDrill = GameObject.Instantiate(PrefabPictureFx, this.cachedTransform);
			m_pictureDrill.transform.position = ObjectFxPos;
		}
		else {
			m_pictureDrill.SetActive(true);
		}
	}

		void HandlePageDrillDisable(object sender, GameEventArgs e)
		{
			if(m_pictureDrill != null)
			{
				m_pictureDrill.SetActive(false);
			}
		}
}
