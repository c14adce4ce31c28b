/*
 * Tracks timed missions of special units and marks them finished once enough time has passed.
 * OnInit builds a per-unit table of mission durations from stage data. A coroutine then calls
 * TikTok once a second, except while the user is on stage 400001 or a rule stage change is in
 * progress. TikTok checks each exchanged, searching unit against its start time recorded in
 * UtcTimeTable. It either finishes the unit with a notice or broadcasts its remaining seconds. The
 * static request methods wrap the PlayFabService calls that accept and complete a helper mission.
 */
using UnityEngine; using System; using System.Collections; using System.Collections.Generic; using DataModel; using DorroNo;

/// <summary>
/// 임무에 진행에 걸리는 시간데이터
/// </summary>
public class MissionDuration
{
	///	<summary>
	/// 광석채집 임무 소요시간
	///	</summary>
	public int oreDuration;

	///	<summary>
	/// 원기채집 임무 소요시간
	///	</summary>
	public int starDuration;
	
	///	<summary>
	/// 유물채집 임무 소요시간
	///	</summary>
	public int relicDuration;
}

/// <summary>
/// 임무를 진행中인 특수유닛을 감지하여 임무완료 되도록 해준다.
/// </summary>
public class MissionManager : XBehaviour
{
	private Coroutine m_coroutine;
	private bool m_isChangingStage = false;
	private Dictionary<int, MissionDuration> m_durations;
	
	/// <summary>
	/// Remaining seconds of the unit TikTok checked most recently; with several searching units it
	/// holds the last one's value.
	/// </summary>
	public double LastTime { get; private set; }

	protected override void OnInit ()
	{
		m_durations = new Dictionary<int, MissionDuration>();
		InitMissionDuration();
		AddEventListener(GameEventID.PLAYER_STAGE_CHNAGED	, HandleActiveStageChanged);
		AddEventListener(GameEventID.RULE_STAGE_CHANGING	, HandleGameRuleStageChanging);
		AddEventListener(GameEventID.RULE_STAGE_CHANGED		, HandleGameRuleStageChanged);
	}

	protected override void OnRelease ()
	{
		if(m_coroutine != null) {
			StopCoroutine(m_coroutine);
			m_coroutine = null;
		}
	}

	protected void Start()
	{
		// 게임로딩중빼고는 항상 Stage는 (400001) 이다.
		TikTok();
		// TikTok runs once at start even on stage 400001; only the repeating coroutine is held
		// back there.
		if (GameApp.User.CurrentStageTID != 400001)
		{			m_coroutine = StartCoroutine(CoSearching());
		}
	}

	private IEnumerator CoSearching()
	{
		while(true) {
			// 스테이지 교체중이면 일단 두번기다려~!
			if(!m_isChangingStage) {
				TikTok();
			}

			// Fixed 1 s period; during a stage change the loop keeps waiting without checking.
			yield return new WaitForSeconds(1.0f);
		}
	}

	private void TikTok()
	{
		foreach(var unit in GameApp.User.Units)
		{
			if( unit == null) {
				continue;
			}
			
			if (!unit.IsExchanged) {
				continue;
			}
			
			if (unit.State != (int)SpecialUnitState.SEARCHING) {
				continue;
			}
			
			// The mission start time is stored per unit under a key built from the unit TID.
			var timeKey = "SpecialUnitMissionStartTime" + unit.TID;

			if(UtcTimeTable.FindRecordedTime(timeKey) == null) { // 임무시작타임이 없으면 그냥 초기화시킴.
				unit.State = (int)SpecialUnitState.WAIT_FOR_SEARCHING;
				Lw.Warning("로컬 시간으로 임무진행중이던 유저는 최초 진입시 초기화된다.");
				continue;
			}
			
			var duration = GetMissionDuration(unit.TID, unit.MissionType);
			// A negative duration is only logged; the unit is still checked against it.
			if(duration < 0) {
				Lw.Warning("임무 완료에 걸리는 시간이 잘못 입력되었다. 임무 타입 : {0}, {1}", (MissionType)unit.MissionType, duration);
			}

			// 설정한 시간보다 더했으면 임무완료!!
			if(UtcTimeTable.IsTimeOverSeconds(timeKey, duration))
			{
				unit.State = (int)SpecialUnitState.FINISH_SEARCHING;
				NoticeMissionCompleted(unit.TID);
			}
			else {
				// Example: a duration of 1800 with 600 seconds passed gives LastTime 1200, sent
				// with the unit TID.
				LastTime = duration - UtcTimeTable.GetPassedSaveSeconds(timeKey);

				// 임무진행시 필드에 ui보이게한다.
				var eventID = GameEventID.SPECIAL_UNIT_MISSION_LAST_TIME;
				var e = new GameEventArgs();
				e.Add("UnitTID", unit.TID);
				e.Add("LastTime", LastTime);
				this.SendEvent(eventID, e);
			}
		}
	}
	
	private void NoticeMissionCompleted(int unitTID)
	{
		// Scans every stage tied to the finished unit; the loop ends at the first matching stage
		// whose number exceeds 20, without a notice for it.
		foreach (var stage in GameApp.User.Stages)
		{
			var stageData = FindData<StageData>(stage.TID);
			
			if (stageData.SpecialUnitID == unitTID)
			{
				// "Helper {0}번 임무 완료!"
				string format = Localization.Get("TEXT_HELPER_COMPLETE");		
				// The stage number is the TID modulo 100000, so 400013 gives 13.
				int missionNumber = stage.TID % 100000;
				if (missionNumber > 20) // 빅보스는 공지필요 없음.
					return;
				var description = string.Format(format, missionNumber.ToString());
				GameNotice.Show(description, 2.3f);
			}
		}
	}

	private void InitMissionDuration()
	{
		for (int i = 0; i < GameApp.User.Stages.Length; ++i)
		{
			int stageTID = GameApp.User.Stages[i].TID;
			StageData stageData = FindData<StageData> (stageTID);

			if (stageData == null)
			{
				continue;
			}

			int unitTID = TypeID.MakeSpecialUnitTID (stageData.SpecialUnitID);

			// The first stage listing a special unit wins; later stages with the same unit are
			// skipped.
			if (m_durations.ContainsKey(stageData.SpecialUnitID))
			{
				continue;
			}

			SpecialUnitData unitData = FindData<SpecialUnitData> (unitTID);

			if (unitData == null)
			{
				continue;
			}

			SpecialUnitMissionData missionData = FindData<SpecialUnitMissionData> (unitData.MissionID);

			if (missionData == null)
			{
				continue;
			}
			
			var durationData = new MissionDuration();

			// Mission data values are multiplied by 60, so 30 becomes 1800, the value later passed
			// to IsTimeOverSeconds.
			durationData.oreDuration = missionData.OreMissionDuration * 60;
			durationData.starDuration = missionData.StarMissionDuration * 60;
			durationData.relicDuration = missionData.ReilcMissionDuration * 60;


			m_durations.Add(stageData.SpecialUnitID, durationData);
		}
	}

	/// <summary>
	/// Returns 0 when the key has no entry or the mission type is not Ore, Star or Relic.
	/// </summary>
	private int GetMissionDuration(int unitTID, int missionType)
	{
		if (m_durations.ContainsKey(unitTID))
		{
			switch (missionType)
			{
				case (int)MissionType.Ore:
					return m_durations[unitTID].oreDuration;

				case (int)MissionType.Star:
					return m_durations[unitTID].starDuration;

				case (int)MissionType.Relic:
					return m_durations[unitTID].relicDuration;
			}
		}

		return 0;
	}

	private void HandleActiveStageChanged(object sender, GameEventArgs e)
	{
		// 튜토리얼 스테이지에는 발자국 뿌리면 안되니깐 결정해서 코루틴 돌리던지,
		// 그간 구해온 값들을 정리하던지 해야한다.
		if (GameApp.User.CurrentStageTID == 400001)
		{
			// 잠시 쉬고 계시죠~!
			if(m_coroutine != null) {
				StopCoroutine(m_coroutine);
				m_coroutine = null;
			}
		}
		else
		{
			// 샬~롱? 샬~롱! 다시 시작해 주세요!!
			if(m_coroutine == null) {
				m_coroutine = StartCoroutine(CoSearching());
			}

			// An immediate tick refreshes remaining times right after the stage change instead of
			// waiting a second.
			TikTok();
		}
	}

	private void HandleGameRuleStageChanging(object sender, GameEventArgs e)
	{
		m_isChangingStage = true;
	}

	private void HandleGameRuleStageChanged(object sender, GameEventArgs e)
	{				
		m_isChangingStage = false;
	}

	public static void ReqAcceptHelperMission(MonoBehaviour sender, int missionTID, int missionType, Action<PlayFab.Json.JsonObject> callback)
	{
		// NetWait.Exit runs in the result callback whatever the result. callback runs only for a
		// non-null result, so callers cannot count on it to report a failure.
		NetWait.Enter(sender);

		var param = new { missionTID = missionTID, missionType = missionType};
		DorroNo.External.PlayFabService.Execute("AcceptHelperMission", param, (result) =>
        {
			NetWait.Exit(sender);

            if (result != null)
            {
                callback(result);
            }
        });
	}

	public static void ReqCompleteHelperMission(MonoBehaviour sender, int missionTID, int missionType, Action<PlayFab.Json.JsonObject> callback)
	{
		// Same Enter/Exit pairing and null handling as ReqAcceptHelperMission, for the
		// CompleteHelperMission function.
		NetWait.Enter(sender);

		var param = new { missionTID = missionTID, missionType = missionType};
		DorroNo.External.PlayFabService.Execute("CompleteHelperMission", param, (result) =>
        {
			NetWait.Exit(sender);

            if (result != null)
            {
                callback(result);
            }
        });
	}
}
