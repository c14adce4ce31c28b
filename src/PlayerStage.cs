/*
 * Tracks a player's progress through one stage: the current brick, dig depth, retries, stars,
 * puzzle pieces and artifacts. UpdateDataFromBrickIndex is the single path that loads a brick. It
 * reads the stage data, sets CurrentDepth, builds an obstacle, gas or ore brick by brick type, may
 * roll a treasure box, and raises a brick-updated event. Create loads brick 0, the
 * Set...BrickIndex methods move forward, back or repeat from the current brick, and
 * ResetBrickIndex restarts at 0 while counting a retry. A stage counts as clear once digging has
 * completed or it has been retried.
 */
using DataModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using DorroNo;
using DorroNo.External;

[System.Serializable]
public class PlayerStage : IDataSource
{
	private const int kBrickTypeObstacle = 1;
	private const int kBrickTypeGas = 3;
	private const int kPuzzlePieceMaxCount = 9;

	private PlayerStage() : base()
	{
	}

	public int		TID { get; set; }
	public bool		IsOpened { get; set; }
	/// <summary>
	/// Increased only by ResetBrickIndex; any value above zero makes IsClear return true.
	/// </summary>
	public int RetryCount { get; private set; }

	private bool m_isDiggingComplete;
	public bool IsDiggingComplete
	{
		get { return m_isDiggingComplete; }
		private set {
			if ( m_isDiggingComplete == value ) { return; }
			m_isDiggingComplete = value;
		}
	}

	private float m_currentDepth;
	public float CurrentDepth
	{
		get { return m_currentDepth; }
		private set {
			m_currentDepth = value;

			var args = new GameEventArgs();
			args.Add("StageTID", TID);

			NotifyPropertyChanged(EventIDs.DEPTH_UPDATED, args);
		}
	}

	/// <summary>
	/// Serialized through PlayerBrickConverter because the property is typed as an interface. The
	/// type checks below compare the brick's TypeName with class names.
	/// </summary>
	[JsonConverter(typeof(PlayerBrickConverter))]
	public IPlayerBrick CurrentBrick
	{
		get; private set;
	}

	public bool IsRepeatBrick { get; set; }
	
	public bool IsGasBrick
	{
		get {
			if ( CurrentBrick == null ) { return false; }
			return CurrentBrick.TypeName == typeof(PlayerGasBrick).Name;
		}
	}

	public bool IsObstacleBrick
	{
		get {
			if ( CurrentBrick == null ) { return false; }
			return CurrentBrick.TypeName == typeof(PlayerObstacleBrick).Name;
		}
	}

	public int RemainLastRewardSecTime { get; set; }

	public int CollectedStarCount { get; private set; }

	/// <summary>
	/// Kept sorted, so the getter returns pieces in ascending order; the getter hands out a copy of
	/// the list.
	/// </summary>
	private List<int> m_owningPuzzlePieces = new List<int>();
	public int[] OwningPuzzlePieces
	{
		get { return m_owningPuzzlePieces.ToArray(); }
		set {
			m_owningPuzzlePieces.Clear ();
			m_owningPuzzlePieces.AddRange(value);
			m_owningPuzzlePieces.Sort();
		}
	}

	private List<int> m_owningArtifact = new List<int>();
	public int[] OwningArtifact
	{
		get { return m_owningArtifact.ToArray(); }
		set {
			m_owningArtifact.Clear();
			m_owningArtifact.AddRange(value);
		}
	}

	/// <summary>
	/// A value of -1 means not loaded yet. The first read fills it from the stage data, and it
	/// stays -1 if the stage is missing.
	/// </summary>
	private float m_maxDepth = -1f;
	public float MaxDepth
	{
		get {
			if ( m_maxDepth < 0f ) {
				var service = XGameApp.FindService<DataService>();
				var stage = service.Find<StageData>(TID);
				if ( stage != null ) {
					m_maxDepth = stage.GetMaxDepth();
				}
			}
			return m_maxDepth;
		}
	}

	public static PlayerStage Create(int stageTID, bool isOpened)
	{
		var data = new PlayerStage() {
			TID				= stageTID,
			IsOpened		= isOpened,
			RemainLastRewardSecTime	= -1,
			CollectedStarCount	= 0,
		};

		// Loads brick 0, so CurrentBrick and depth are set whenever the stage data exists.
		data.UpdateDataFromBrickIndex(0);
		return data;
	}

	public bool IsEventStage()
	{
		var stage = ServiceBase<DataService>.Instance.Find<StageData>(TID);
		return stage.Category == 1;
	}

	public bool IsLastBrick()
	{
		var stage = ServiceBase<DataService>.Instance.Find<StageData>(TID);
		int lastBrickIndex = stage.GetBrickIndexLast();
		return CurrentBrick.Index >= lastBrickIndex;
	}

	private bool UpdateDataFromBrickIndex(int index)
	{
		var stage = ServiceBase<DataService>.Instance.Find<StageData>(TID);
		if ( stage == null ) {
			Log.Error("[PlayerStage] StageData not found - {0}", TID);
			return false;
		}

		int lastBrickIndex = stage.GetBrickIndexLast();
		// Indices past the last brick are rejected without changing the current brick, so stepping
		// beyond the end returns false.
		if ( index > lastBrickIndex ) {
			Log.Warning("Stage {0}, A brick index invalid. - {1}/{2}", TID, index, lastBrickIndex);
			return false;
		}
		

		var data = stage.GetBrickInfo(index);

		// Brick 0 starts at depth 0, the last brick uses its own MaxDepth, and every other brick
		// uses the stage's start depth for that index.
		if ( index > 0 ) {
			if ( index == lastBrickIndex ) {
				var prevData = stage.GetBrickInfo(index);
				CurrentDepth = prevData.MaxDepth;
			} else {
				CurrentDepth = stage.GetBrickDepthStart(index);
			}
		} else {
			CurrentDepth = 0;
		}

		switch ( data.BrickType ) {
		case kBrickTypeObstacle:
			CurrentBrick = PlayerObstacleBrick.Create(data, index);
			break;
		case kBrickTypeGas:
			CurrentBrick = PlayerGasBrick.Create(data, index);
			break;
		// Any brick type other than obstacle or gas becomes an ore brick. The spawn-ranking-coin
		// event fires only while digging is not complete.
		default:
			CurrentBrick = PlayerOreBrick.Create(data.TID, index);
			if(!IsDiggingComplete) {
				NotifyPropertyChanged(EventIDs.DETERMINE_SPAWN_RANKING_COIN);
			} else {
				Log.Trace("@ 랭킹 동전을 얻어오려는데 스테이지가 완료됨 {0}", TID);
			}
            break;
		}

		if ( data.TreasureBox != null ) {
			SendDetermineTreasureBox(data);
		}

		var args = new GameEventArgs();
		args.Add("Index", index);
		args.Add("LastIndex", lastBrickIndex);

		NotifyPropertyChanged(EventIDs.BRICK_UPDATED, args);
		return true;
	}

	private void SendDetermineTreasureBox(BrickData data)
	{
		// One treasure box is picked at random for each loaded brick. When one is picked, the
		// brick records it as unopened and the item ID is announced.
		var treasureBox = data.TreasureBox.RandomPick();
		if ( treasureBox != null ) {
			CurrentBrick.SpawnedTreasureBoxID = treasureBox.ItemID;
			CurrentBrick.IsOpenedTreasureBox = false;
			var args = new GameEventArgs();
			args.Add("BoxTID", treasureBox.ItemID);
			NotifyPropertyChanged(EventIDs.DETERMINE_TREASURE_BOX, args);
		}
	}

	public bool SetNextBrickIndex()
	{
		int index = CurrentBrick.Index;

		// With IsRepeatBrick set, the same index is reloaded and the brick is rebuilt from
		// scratch.
		if ( IsRepeatBrick == false ) {
			index++;
		}

		return UpdateDataFromBrickIndex(index);
	}

	public bool SetGasBrickIndex()
	{
		// The gas transitions set the repeat flag explicitly. Moving forward clears it, and
		// stepping back sets it, so later SetNextBrickIndex calls reload that earlier brick.
		IsRepeatBrick = false;
		int index = CurrentBrick.Index + 1;
		return UpdateDataFromBrickIndex(index);
	}

	public bool SetGasPrevBrickIndex()
	{
		IsRepeatBrick = true;
		int index = CurrentBrick.Index - 1;
		return UpdateDataFromBrickIndex(index);
	}

	public bool IsClear()
	{
		if ( RetryCount > 0 ) { return true; }
		if ( m_isDiggingComplete ) { return true; }
		
		return false;
	}

	public void SetDiggingComplete()
	{
		// Writes the backing fields directly, so no depth event fires here; only the
		// digging-complete event is raised.
		m_isDiggingComplete = true;
		m_currentDepth = m_maxDepth;
		NotifyPropertyChanged(EventIDs.STAGE_DIGGING_COMPLETE);
	}

	public void ResetBrickIndex()
	{
		RetryCount++;
		m_isDiggingComplete = false;
		UpdateDataFromBrickIndex(0);
		Log.Trace("PlayerStage.ResetBrickIndex - RetryCount:{0}", RetryCount);
	}

	public bool HasFullPuzzlePieceCount()
	{
		return m_owningPuzzlePieces.Count >= kPuzzlePieceMaxCount;
	}

	/// <summary>
	/// Chooses uniformly among the piece numbers 0 to 8 not yet owned. For example, owning {0,1,2}
	/// leaves six choices. Returns 0 without adding anything when all nine are owned.
	/// </summary>
	public int AddOwningPuzzlePieces()
	{
		if ( HasFullPuzzlePieceCount() ) { return 0; }

		List<int> list = new List<int>();
		for ( int loop = 0; loop < kPuzzlePieceMaxCount; loop++ ) {
			if ( m_owningPuzzlePieces.Contains(loop) == false ) {
				list.Add(loop);
			}
		}

		int randomResult = UnityEngine.Random.Range(0, list.Count);
		int acquirePiece = list[randomResult];

		m_owningPuzzlePieces.Add(acquirePiece);
		m_owningPuzzlePieces.Sort();

		var args = new GameEventArgs();
		args.Add("PieceNumber", acquirePiece);

		NotifyPropertyChanged(EventIDs.OBTAIN_PUZZLE_PIECE, args);
		return acquirePiece;
	}

	public void AddOwningArtifact(int artifactTID)
	{
		m_owningArtifact.Add(artifactTID);
	}

	public void AddStar(int count)
	{
		// Raises an event with the new total. UseStar lowers the count without raising one.
		CollectedStarCount += count;

		var args = new GameEventArgs();
		args.Add("StageTID", TID);
		args.Add("Count", CollectedStarCount);

		NotifyPropertyChanged(EventIDs.STAR_COLLECTED, args);
	}

	// 스타 사용
	public bool UseStar(int count)
	{
		// 스타 개수가 부족할 경우
		if ( count > CollectedStarCount )
		{
			return false;
		}

		CollectedStarCount -= count;
		return true;
	}

	// 스타 교환
	public bool ExchangeStar()
	{
		// 교환에 필요한 스타 개수
		int i = GetStarCountForExchange();
		// 스타 사용 정상 리턴
		return UseStar( i );
	}

	// StageData에 연결된 StarData에서 CollectionMax 추출
	public int GetStarCountForExchange()
	{
		// Stage 400001 needs no stars, so exchanging there always succeeds.
		if (TID == 400001) {
			return 0;
		}

		var service = XGameApp.FindService<DataService>();
		var data	= service.Find<StageData>(TID);

		if (data == null) {
			// int.MaxValue for missing data means no star count can reach it, so
			// IsEnoughStarForExchange is false and UseStar fails.
			return int.MaxValue;
		}

		var starData = service.Find<StarData>(data.LinkStarTID);

		if ( starData == null ) { 
			return int.MaxValue;
		}

		return starData.CollectionMax;
	}

	// 스타를 충분히 가지고 있는지 확인
	public bool IsEnoughStarForExchange()
	{
		// 가지고 있는 스타 개수가 교환할 스타 개수 이상일 때
		if(this.CollectedStarCount >= GetStarCountForExchange())
		{
			return true;
		}
		return false;
	}

	public int GetStageIndex()
	{
		// Keeps the last five digits of the TID; for example, 400003 gives 3.
		return this.TID % 100000;
	}
}
