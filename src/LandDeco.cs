/*
 * Loads a stage's spine decoration: SetDataSource passes the stage TID to LoadAsset, and
 * GetAssetName maps a TID to that stage's DecoSpineName. GetAssetName returns null when there is
 * no stage data, and OnLoaded logs the loaded name.
 */
using UnityEngine; using System; using System.Collections; using System.Collections.Generic; using DorroNo; using DataModel;

public class LandDeco : UnitBase
{
	protected override void OnInit()
	{
	}

	protected override string GetAssetName(int TID)
	{
		var stageData = this.FindData<StageData>(TID);
		if (stageData == null)
		{
			return null;
		}
		return stageData.DecoSpineName;
	}

	public void SetDataSource(StageData stageData)
	{
		LoadAsset(stageData.TID);
	}

	protected override void OnLoaded(GameObject instance)
	{
		var stageData = this.FindData<StageData>(TID);
		Log.Trace("{0}, Land Deco '{1}' 로드 완료.", Localization.Get(stageData.NameKey, true), stageData.DecoSpineName);
	}
}
