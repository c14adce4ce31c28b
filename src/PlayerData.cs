/*
 * Holds the player's saved game state: per-item progress records for tutorials, units, stages,
 * pets, relics and quests, each keyed by TID, plus money, the hero, the drill, cargo and notice
 * marks. CreateDefault builds a fresh state by walking each master data table from DataService in
 * ascending TID order. AddItem routes a granted item ID to the matching record or sub-object. Most
 * setters raise NotifyPropertyChanged events so listeners learn of changes. The list-backed
 * properties hand out copies, while the private lists stay the source for every lookup, and the
 * stage depth queries depend on the order of m_stages.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DataModel;
using DorroNo;

#region ETC 모델 PlayerXXXData --> Server로 이관작업중
[System.Serializable]
public class PlayerData : IDataSource
{
    public bool IsShowEpilogue
    {
        get;
        set;
    }
    
    public bool TriggerDeleteLocalData { get; set; }

    /// <summary>
    /// Unit TID that CreateDefault turns into the Hero instead of into a PlayerSpecialUnit.
    /// </summary>
    public const int kPlayerUnitTID = 100001;

    #region Inner classes
    /// <summary>
    /// 서버에 공통으로 들어가는 정보
    /// </summary>
    private PlayerServerData m_serverData;
    [JsonIgnore]
    public PlayerServerData ServerData { get { return m_serverData; } }

    /// <summary>
    /// PlayFab이 발급해 주는 유니크한 ID
    /// </summary>
    [JsonIgnore]
    public string PlayFabId { get; set; }

    /// <summary>
    /// 닉네임 (가이드 등 면접님 이름)
    /// </summary>
    [JsonIgnore]
    public string NickName { get; set; }

    /// <summary>
    /// 컨텐츠 구성이 변경될때 버전을 기록합니다.
    /// </summary>
    [JsonIgnore]
    public uint DataVersion { get; set; }

    /// <summary>
    /// Created in the constructor, so it is set on a constructed instance; the notice methods near
    /// the end of the class forward to it.
    /// </summary>
    public PlayerNoticeMark NoticeMark { get; private set; }

    #endregion
    #region Tutorial Data

    private List<PlayerTutorial> m_tutorials = new List<PlayerTutorial>();
    /// <summary>
    /// The tutorial, unit, stage, pet, relic and quest lists all share one pattern. The array
    /// getter returns a new array built by ToArray, so changing that array leaves the list alone.
    /// The setter clears the list and copies the given items in; passing null throws from AddRange
    /// after the list has already been cleared.
    /// </summary>
    public PlayerTutorial[] Tutorials
    {
        get { return m_tutorials.ToArray(); }
        set
        {
            m_tutorials.Clear();
            m_tutorials.AddRange(value);
        }
    }

    private int m_currentTutorialTID;
    public int CurrentTutorialTID
    {
        get { return m_currentTutorialTID; }
        // Raises TUTORIAL_TID_UPDATED on every assignment. It also raises TUTORIAL_CLEAR whenever
        // the new TID is above 9000011, even if it already was. IsClearTutorial uses the same
        // threshold, so the two must change together.
        set
        {
            m_currentTutorialTID = value;
            NotifyPropertyChanged(EventIDs.TUTORIAL_TID_UPDATED);
            if (m_currentTutorialTID > 9000011)
            {
                NotifyPropertyChanged(EventIDs.TUTORIAL_CLEAR);
            }
        }
    }

    #endregion

    #region Etc
    public PlayerStatistics Statistics { get; set; }

    [JsonIgnore]
    public int Cash { get { return m_serverData.Cash; } }

    /// <summary>
    /// Money lives in a DorroNo.Cipher.Int64x and is read and written only through its Value.
    /// </summary>
    private DorroNo.Cipher.Int64x m_gameMoney = new DorroNo.Cipher.Int64x();
    public long GameMoney
    {
        get { return m_gameMoney.Value; }
        set
        {
            // The difference is taken from the requested value before clamping. Example: from 50,
            // setting 120 gives a diff of 70, stores 120, and raises COST_GOLD_UPDATED with 120
            // and COST_GOLD_INCREASE with 70. Setting -10 stores 0 and raises only
            // COST_GOLD_UPDATED.
            long diff = value - m_gameMoney.Value;
            m_gameMoney.Value = System.Math.Max(0, value);

            var handler = new GameEventArgs();
            handler.Add("Value", m_gameMoney.Value);
            NotifyPropertyChanged(EventIDs.COST_GOLD_UPDATED, handler);

            if (diff > 0)
            {
                var handler2 = new GameEventArgs();
                handler2.Add("Value", diff);
                NotifyPropertyChanged(EventIDs.COST_GOLD_INCREASE, handler2);
            }
        }
    }

    public PlayerUseItem UseItem { get; set; }
    #endregion

    #region Unit Data

    private List<PlayerSpecialUnit> m_units = new List<PlayerSpecialUnit>();
    public PlayerSpecialUnit[] Units
    {
        get { return m_units.ToArray(); }
        set
        {
            m_units.Clear();
            m_units.AddRange(value);
        }
    }

    /// <summary>
    /// 주인공 TID가 들어갑니다.
    /// </summary>
    public PlayerHero Hero { get; set; }

    #endregion

    #region Stage Data

    private List<PlayerStage> m_stages = new List<PlayerStage>();

    private int m_currentStageTID;
    public int CurrentStageTID
    {
        get { return m_currentStageTID; }
        set
        {
            // Raises PLAYER_STAGE_CHANGED with the new TID; CreateDefault writes m_currentStageTID
            // directly, so no event fires there.
            m_currentStageTID = value;
            var handler = new GameEventArgs();
            handler.Add("StageTID", value);
            NotifyPropertyChanged(EventIDs.PLAYER_STAGE_CHANGED, handler);
        }
    }

    public PlayerStage[] Stages
    {
        get { return m_stages.ToArray(); }
        set
        {
            m_stages.Clear();
            m_stages.AddRange(value);
        }
    }

    /// <summary>
    /// Set while an event stage is being played. When it is not null, it takes priority over the
    /// regular current stage in IsStageDiggingComplete. Marked JsonIgnore, so it is left out of the
    /// JSON.
    /// </summary>
    [JsonIgnore]
    public PlayerStage CurrentEventStage { get; set; }

    public bool IsPlayingEventStage()
    {
        return CurrentEventStage != null;
    }

    #endregion

    #region PlayerDrill
    public PlayerDrill Drill { get; set; }

    #endregion

    #region Player Cargo
    public PlayerCargo Cargo { get; set; }

    #endregion
    #region Player Pet

    private List<PlayerPet> m_pets = new List<PlayerPet>();
    public PlayerPet[] Pets
    {
        get { return m_pets.ToArray(); }
        set
        {
            m_pets.Clear();
            m_pets.AddRange(value);
        }
    }

    private int m_activePetTID;
    public int ActivePetTID
    {
        get { return m_activePetTID; }
        set
        {
            // Raises PLAYER_ACTIVE_PET_CHANGED on every assignment; AddItem sets this when a pet
            // is granted.
            m_activePetTID = value;
            var handler = new GameEventArgs();
            handler.Add("PetTID", m_activePetTID);
            NotifyPropertyChanged(EventIDs.PLAYER_ACTIVE_PET_CHANGED, handler);
        }
    }

    #endregion  
    #region Relic

    private List<PlayerRelic> m_relics = new List<PlayerRelic>();
    public PlayerRelic[] Relics
    {
        get { return m_relics.ToArray(); }
        set
        {
            m_relics.Clear();
            m_relics.AddRange(value);
        }
    }

    #endregion
    #region Quest

    private List<PlayerQuest> m_quests = new List<PlayerQuest>();
    public PlayerQuest[] Quests
    {
        get { return m_quests.ToArray(); }
        set
        {
            m_quests.Clear();
            m_quests.AddRange(value);
        }
    }
    #endregion
    #region Event

    /// <summary>
    /// Event progress keyed by string. Unlike the lists above, it is not copied:
    /// SetEventQuestByDictionary stores the caller's dictionary itself, and
    /// GetEventQuestByDictionary returns the live one, so edits on either side change this state.
    /// </summary>
    [JsonIgnore]
    private Dictionary<string, PlayerEventInfo> m_events = new Dictionary<string, PlayerEventInfo>();

    public void SetEventQuestByDictionary(Dictionary<string, PlayerEventInfo> value)
    {
        m_events = value;
    }

    /// <summary>
    /// Adds a new entry or replaces the existing one, so a duplicate key overwrites the earlier
    /// value.
    /// </summary>
    public void SetEventQuestByValue(string key, PlayerEventInfo value)
    {
        if (m_events.ContainsKey(key))
        {
            m_events[key] = value;
        }
        else
        {
            m_events.Add(key, value);
        }
    }

    public Dictionary<string, PlayerEventInfo> GetEventQuestByDictionary()
    {
        return m_events;
    }

    /// <summary>
    /// Returns null rather than throwing for an unknown key.
    /// </summary>
    public PlayerEventInfo GetEventQuestByTID(string key)
    {
        if (m_events.ContainsKey(key))
        {
            return m_events[key];
        }
        return null;
    }

    #endregion

    #region Public Interface

    /// <summary>
    /// Use GameApp.User.Hero.LevelTID or PlayerHero.GetLevelTID(level)
    /// </summary>
    [System.Obsolete("Use GameApp.User.Hero.LevelTID or PlayerHero.GetLevelTID(level)")]
    public int GetHeroLevelTID()
    {
        return Hero.LevelTID;
    }

    public bool IsClearTutorial()
    {
        return 9000011 < CurrentTutorialTID;
    }

    /// <summary>
    /// 현재까지 지나온 누적 거리를 반환합니다.
    /// </summary>
    public float GetAccumulateDepth()
    {
        // Walks the stages in list order, adding MaxDepth for each cleared stage up to the first
        // uncleared one; that stage's CurrentDepth is added and the loop stops. Example: cleared
        // stages of 300 and 500 followed by one at 120 give 920, and any stages after it are
        // ignored even if cleared.
        float depth = 0;
        for (int i = 0; i < m_stages.Count; i++)
        {
            PlayerStage stage = m_stages[i];

            if (stage.IsClear())
            {
                depth += stage.MaxDepth;
            }
            else
            {
                depth += stage.CurrentDepth;
                break;
            }
        }

        return depth;
    }

    public PlayerStage GetPlayableStageLast()
    {
        // Returns the first uncleared stage in list order; if every stage is cleared or the list
        // is empty, it logs an error and returns null.
        for (int i = 0; i < m_stages.Count; i++)
        {
            if (m_stages[i].IsClear())
                continue;

            return m_stages[i];
        }
        Log.Error("Invalid access code.");
        return null;
    }

    public PlayerStage GetCurrentPlayerStage()
    {
        // Returns null when no stage has CurrentStageTID.
        return this.m_stages.Find(x => x.TID == CurrentStageTID);
    }

    public bool IsStageDiggingComplete()
    {
        if (IsPlayingEventStage())
        {
            return CurrentEventStage.IsDiggingComplete;
        }
        return GetCurrentPlayerStage().IsDiggingComplete;
    }

    public PlayerStage GetMaxPlayerStage()
    {
        // Among opened stages, picks the one with the largest TID. The running maximum starts at 0
        // and the comparison is strict, so stages with TID 0 or below are never chosen, and null
        // is returned when none qualifies.
        var stages = m_stages.FindAll(x => x.IsOpened == true);
        int maxStageTID = 0;
        int maxIndex = -1;

        for (int i = 0; i < stages.Count; i++)
        {
            if (maxStageTID < stages[i].TID)
            {
                maxStageTID = stages[i].TID;
                maxIndex = i;
            }
        }

        if (maxIndex < 0)
            return null;
        return stages[maxIndex];
    }

    public int GetOwningPetCount()
    {
        int count = 0;
        foreach (var p in Pets)
        {
            if (p.IsOwned) count++;
        }
        return count;
    }

    public PlayerPet GetActivePlayerPet()
    {
        return m_pets.Find(x => x.TID == ActivePetTID);
    }

    public PlayerPet[] GetOwningOuterVisiblePets()
    {
        // Selects owned, visible pets other than the active one, ordered by ToggleVisibleTime and
        // then TID ascending, then reversed. The most recently toggled pet comes first, and ties
        // go to the higher TID.
        return m_pets.Where(p => p.IsOwned && p.Visible && p.TID != ActivePetTID).OrderBy(p => p.ToggleVisibleTime).ThenBy(p => p.TID).Reverse().ToArray();
    }

    public PlayerTutorial GetCurrentPlayerTutorial()
    {
        return m_tutorials.Find(x => x.TID == CurrentTutorialTID);
    }

    public PlayerStage FindPlayerStage(int TID)
    {
        return this.m_stages.Find(x => x.TID == TID);
    }

    public PlayerSpecialUnit FindPlayerSpecialUnit(int TID)
    {
        return this.m_units.Find(x => x.TID == TID);
    }

    public PlayerPet FindPlayerPet(int TID)
    {
        // When no record exists but TypeID.IsPet accepts the TID, an unowned record is created and
        // kept in m_pets, so later lookups and Pets return it; any other unknown TID gives null.
        var playerPet = this.m_pets.Find(x => x.TID == TID);
        if (playerPet == null)
        {
            if (TypeID.IsPet(TID))
            {
                var p = new PlayerPet { TID = TID, IsOwned = false };
                m_pets.Add(p);
                return p;
            }
            return null;
        }
        return playerPet;
    }

    public PlayerRelic FindPlayerRelic(int TID)
    {
        return this.m_relics.Find(x => x.TID == TID);
    }

    public PlayerQuest FindPlayerQuest(int TID)
    {
        return this.m_quests.Find(x => x.TID == TID);
    }

    public PlayerTutorial FindPlayerTutorial(int TID)
    {
        return m_tutorials.Find(x => x.TID == TID);
    }

    #endregion

    /// <summary>
    /// Private, so in this code new instances come from CreateDefault. ServerData, Cargo, UseItem
    /// and NoticeMark are created here, so none of them is null right after construction.
    /// </summary>
    private PlayerData()
    {
        m_serverData = new PlayerServerData();
        Cargo = new PlayerCargo();
        UseItem = new PlayerUseItem();
        NoticeMark = new PlayerNoticeMark();
    }

    public static PlayerData CreateDefault()
    {
        var master = XGameApp.FindService<DataService>();
        var data = new PlayerData();

        // Game default setting.
        data.GameMoney = 0;
        // These assignments go through the property setters, so their change events are raised
        // while the object is still being built.
        data.ActivePetTID = 0;
        data.CurrentTutorialTID = 9000001;

        // Each table below is read in ascending TID order, and rows with a negative TID are
        // skipped; tutorials are the only table not also filtered on an empty NameKey. The
        // resulting lists are therefore sorted by TID, which the stage-order queries above rely
        // on.
        foreach (var tutorial in master.GetValues<TutorialData>().OrderBy(elem => elem.TID))
        {
            if (tutorial.TID < 0)
                continue;
            
            data.m_tutorials.Add(new PlayerTutorial
            {
                TID = tutorial.TID,
                LectureTID = tutorial.DetailStartTID,
                LectureMinTID = tutorial.DetailStartTID,
                LectureMaxTID = tutorial.DetailEndTID,
                NonPhase = tutorial.NonPhase
            });
        }

        foreach (var unit in master.GetValues<UnitData>().OrderBy(elem => elem.TID))
        {
            if (string.IsNullOrEmpty(unit.NameKey) || unit.TID < 0)
                continue;
            if (unit.TID == kPlayerUnitTID)
            {
                // The hero starts at full stamina, taken from the level-1 HeroData row.
                var heroData = master.Find<HeroData>(PlayerHero.GetLevelTID(1));
                data.Hero = new PlayerHero
                {
                    MaxStamina = heroData.Stamina,
                    CurStamina = heroData.Stamina,
                    TID = unit.TID
                };
            }
            else
            {
                // Every other named unit becomes a level-1 special unit; IsExchanged is true only
                // for TIDs listed in SROptions.kDefaultOwnedUnit.
                data.m_units.Add(new PlayerSpecialUnit
                {
                    TID = unit.TID,
                    Level = 1,
                    IsExchanged = SROptions.kDefaultOwnedUnit.Contains(unit.TID),
                    State = 1,
                    MissionType = 1
                });
            }
        }

        // Assigning TID in the initializer runs the PlayerDrill setter, which writes PlayerPrefs
        // and raises DRILL_TID_CHANGED.
        data.Drill = new PlayerDrill
        {
            TID = 0x0030D42,
            Level = 1
        };
        // 항차 정보도 일단 무조건 들어가도록...
        data.Cargo.UsedCargoTID = 300001;

        foreach (var ore in master.GetValues<OreData>().OrderBy(elem => elem.TID))
        {
            if (string.IsNullOrEmpty(ore.NameKey) || ore.TID < 0)
                continue;
            // Every named ore gets a cargo entry with a count of 0.
            data.Cargo.AddOre(ore.TID, 0);
        }

        var stages = master.GetValues<StageData>().OrderBy(elem => elem.TID);
        for (int i = 0; i < stages.Count(); ++i)
        {
            var stage = stages.ElementAt(i);

            if (string.IsNullOrEmpty(stage.NameKey) || stage.TID < 0)
                continue;
            // Only stages with Category 0 become regular stages.
            if (stage.Category != 0)
                continue;

            int tid = stage.TID;
            // Stages with a TID up to 400001 start opened; the rest start locked.
            bool isOpen = stage.TID <= 400001;

            data.m_stages.Add(PlayerStage.Create(tid, isOpen));
        }
        // Set through the field, bypassing the PLAYER_STAGE_CHANGED event.
        data.m_currentStageTID = 400001;

        foreach (var pet in master.GetValues<PetData>().OrderBy(elem => elem.TID))
        {
            if (string.IsNullOrEmpty(pet.NameKey) || pet.TID < 0)
                continue;
            // Every named pet starts as an unowned record, so FindPlayerPet normally finds an
            // existing entry.
            data.m_pets.Add(new PlayerPet { TID = pet.TID, IsOwned = false });
        }

        foreach (var relic in master.GetValues<RelicData>().OrderBy(elem => elem.TID))
        {
            if (string.IsNullOrEmpty(relic.NameKey) || relic.TID < 0)
                continue;
            data.m_relics.Add(new PlayerRelic
            {
                TID = relic.TID,
                IsOwned = false,
                FirstReward = false,
                Count = 0
            });
        }

        foreach (var quest in master.GetValues<QuestData>().OrderBy(elem => elem.TID))
        {
            if (string.IsNullOrEmpty(quest.NameKey) || quest.TID < 0)
                continue;
            data.m_quests.Add(new PlayerQuest
            {
                TID = quest.TID,
                Level = 1,
                isClear = false
            });
        }

        data.Statistics = new PlayerStatistics
        {
            // 인덱스 1번은 0단계 패키지입니다.
            PopupPackageIndex = 1,
            TotalPlaytimeSec = 0,
            TotalPlayTimeHour = 0,
            TotalPuzzleCount = 0,
            TotallDepth = 0,
            TotalOreCount = 0,
            TotalGameMoney = 0,
            TotalRelic = 0L,
            TotalUsePotion = 0L,
        };

        return data;
    }

    /// <summary>
    /// 상태 정보 반환.
    /// </summary>
    public bool HasNoticeAny()
    {
        // True when at least one notice item is enabled. The three methods below forward to
        // NoticeMark, which raises events only on a real change.
        return NoticeMark.IsEmpty() == false;
    }

    public void EnableNotice(NoticeItem item)
    {
        NoticeMark.SetEnable(item, true);
    }

    public void DisableNotice(NoticeItem item)
    {
        NoticeMark.SetEnable(item, false);
    }

    public bool IsNoticeEnabled(NoticeItem item)
    {
        return NoticeMark.IsEnable(item);
    }

    public void AddItem(int itemID, int count)
    {
        // IDs are classified by TypeID first (ore, skin, pet), then matched against fixed IDs, and
        // anything else is tried as a relic. The count is used only for ore, gold, the use items
        // and stars.
        if (TypeID.IsOre(itemID))
        {
            Cargo.AddOre(itemID, count);
            Log.Trace("[USER] Add ore (id:{0}, count:{1})", itemID, count);
            return;
        }
        else if (TypeID.IsSkin(itemID))
        {
            Hero.AddSkin(itemID);
            // A new skin is equipped at once. If it was already owned, AddSkin does nothing, but
            // UseSkin still switches to it.
            Hero.UseSkin(itemID);

            Log.Trace("[USER] Add skin (id:{0})", itemID);
            return;
        }
        else if (TypeID.IsPet(itemID))
        {
            var petData = FindPlayerPet(itemID);
            if(petData == null)
            {
                return;
            }
            petData.IsOwned = true;
            // Setting ActivePetTID makes the new pet active and raises PLAYER_ACTIVE_PET_CHANGED.
            // The event quest counter is advanced through GameApp.User.ServerData, not through
            // this instance's m_serverData.
            ActivePetTID = itemID;
            Log.Trace("[USER] Add pet (id:{0})", itemID);
            GameApp.User.ServerData.AddEventQuestValue(7100004);
            NotifyPropertyChanged(EventIDs.EVENT_COUNT_UPDATED);
            return;
        }

        switch (itemID)
        {
            case 1000:
                // Goes through GameMoney, so the gold events fire with the added amount.
                GameMoney += count;
                Log.Trace("[USER] Add item (TID_GOLD), {0}", count);
                return;

            case 1001:
            case 1002:
            case 1003:
            case 1005:
                UseItem.Add(itemID, count);
                Log.Trace("[USER] Add item ({1}), {0}",
                    count, TypeID.GetItemName(itemID));
                return;

            case 1004:
                // Stars go to the stage matching CurrentStageTID, not to an event stage.
                GetCurrentPlayerStage().AddStar(count);
                Log.Trace("[USER] Add item (TID_CURRENT_STAGE_STAR), {0}", count);
                return;

            default:
                PlayerRelic relic = this.FindPlayerRelic(itemID);
                if (relic != null)
                {
                    // A relic grant adds one per call whatever count is, and marks the relic
                    // owned; IDs that match nothing are only logged.
                    relic.Count += 1;
                    relic.IsOwned = true;
                    Log.Trace("## [USER] Add item (Relic), total: {0}", relic.Count);
                }
                else
                {
                    Log.Trace("[USER] Failed add item, undefined. (id:{0}, count:{1})", itemID, count);
                }
                return;
        }
    }

    public int FomulaBuyGold(int factor)
    {
        float depth = GetAccumulateDepth();

        // The price starts at a base of 100 × factor and adds another 100 × factor for each full
        // 100 units of accumulated depth. Example: depth 920 with factor 2 gives 200 + 9 × 100 × 2
        // = 2000.
        int value
            = (int)(100f * factor + System.Math.Floor(depth / 100f) * 100 * factor);

        return value;
    }
}
#endregion
