/*
 * Spawns button feedback effects at the position carried in each event's "FxPos" value.
 * TapUIButton spawns every ButtonFxPrefab and UpgradeUIButton every LevelUpFxPrefab, both under
 * this object; TapUpgradeButton spawns the single UpgradeFxPrefab under DoubleTrans.
 */
using DorroNo;
using UnityEngine;

public class UIFxManager : XBehaviour {
	public Transform DoubleTrans;
	public Transform HalfTrans;
	
	public GameObject[] ButtonFxPrefab;
	public GameObject[] LevelUpFxPrefab;
	public GameObject UpgradeFxPrefab;

	protected override void OnInit() {
		AddEventListener(GameEventEnum.TapUIButton, HandleTapButton);
		AddEventListener(GameEventEnum.UpgradeUIButton, HandleTapLevelUpButton);
		AddEventListener(GameEventEnum.TapUpgradeButton, HandleTapUpgradeButton);
	}
	
	void HandleTapButton(object sender, GameEventArgs e) {
		var fxPos = e.GetValue<Vector3>("FxPos");
		// An empty array spawns nothing; each prefab is placed at the world position.
		for(int i = 0; i < ButtonFxPrefab.Length; i++) {
			var fxObj = GameObject.Instantiate(ButtonFxPrefab[i], this.cachedTransform);
			fxObj.transform.position = fxPos;
		}

	}

	void HandleTapLevelUpButton(object sender, GameEventArgs e) {
		var fxPos = e.GetValue<Vector3>("FxPos");
		for(int i = 0; i < LevelUpFxPrefab.Length; i++) {
			// unit, specialunit.timer
			var fxObj = GameObject.Instantiate(LevelUpFxPrefab[i], this.cachedTransform);
			fxObj.transform.position = new Vector3(fxPos.x, fxPos.y, fxPos.z);
		}
	}

	void HandleTapUpgradeButton(object sender, GameEventArgs e) {
		var fxPos = e.GetValue<Vector3>("FxPos");
		// Parented to DoubleTrans rather than this object, unlike the other two handlers.
		var fxObj = GameObject.Instantiate(UpgradeFxPrefab, DoubleTrans);
		fxObj.transform.position = fxPos;
	}
}
