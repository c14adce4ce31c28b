/*
 * Extends the quest page with a third tab of event entries beside quests and relics. Start
 * registers the quest page's handlers plus UpdateEventQuest, then builds the banner, quests,
 * relics and events in that order before computing the page notice. Event entries come from the
 * EventTapData table, paired with the user's stored event-quest progress, and only unrewarded ones
 * get a panel. The page notice is disabled only when m_clearQuestCount, m_gatherRelicCount and
 * m_clearEventCount are all zero.
 */
using System;
using System.Collections.Generic;
using DataModel;
using UnityEngine;
using DorroNo;

public class PageQuest2 : XBehaviour {

    /// <summary>
    /// Swapped in for TapRelics by OnEnable while the stage TID is 400001.
    /// </summary>
    public GameObject LockTapRelics;
    public GameObject LockColliderRelics;

    public UIToggle TapRelics;
    public UIToggle TapAchievements;
    public UIToggle TapEvents;

    public GameObject QuestNotice;
    public GameObject RelicsNotice;
    public GameObject EventNotice;
    /// <summary>
    /// Shown only when UpdateEvents finishes with no event panels.
    /// </summary>
    public GameObject EventText;

    public UITexture StageBanner;
    public UILocalizeText LabelStageName;
    public UILocalizeText LabelStageDesc;

    public UIGrid GridQuest;
    public UIGrid GridRelic;
    public UIGrid GridEvnet;

    public UIScrollView ScrollViewQuest;
    public UIScrollView ScrollViewRelic;
    public UIScrollView ScrollViewEvent;

    private List<UCPanelQuest> Quests = new List<UCPanelQuest>();
    private List<UCPanelRelic> Relics = new List<UCPanelRelic>();
    /// <summary>
    /// Panels under each grid, kept so the next rebuild can destroy the previous set.
    /// </summary>
    private List<UCPanelEvent> Events = new List<UCPanelEvent>();
    private int m_clearQuestCount = 0;
    private int m_gatherRelicCount = 0;
    /// <summary>
    /// Set by UpdateEvents, where it only ever reaches 0 or 1, because only the first claimable
    /// event increments it.
    /// </summary>
    private int m_clearEventCount = 0;

    private const string kAchievementsImage = "banner_quest";

    /// <summary>
    /// Opens a one-button message box with the localized SYS_ERR_GET_RELICS text when the locked
    /// relic tab is tapped.
    /// </summary>
    public void OnNotifyTapLockRelics()
    {
        var text = Localization.Get("SYS_ERR_GET_RELICS");
        DlgMessageBox.Show(text, MessageBoxType.Ok, null);
    }

    /// <summary>
    /// The banner depends on the relic toggle, so it is redrawn whenever that toggle changes.
    /// </summary>
    public void OnNotifyTapRelics()
    {
        UpdateBannerImage();
        LockColliderRelics.SetActive(TapRelics.value);
    }

    /// <summary>
    /// UpdateQuests and UpdateRelics both hide EventText, so UpdateEvents must run after them to
    /// set it from the event list. UpdatePageNotice comes last because it reads all three counts.
    /// </summary>
    private void Start()
    {
        AddEventListener(GameEvent.OnActiveStageChanged, HandleActiveStageChanged);
        AddEventListener(GameEvent.OnQuestCompleted, HandleUpdateQuest);
        AddEventListener(GameEvent.OnQuestRewarded, HandleUpdateQuest);
        AddEventListener(GameEvent.OnGatherRelic, HandleUpdateRelic);

        AddEventListener(GameEvent.OnMarkNoticeEnabled, HandleNoticeMarkEnabled);
        AddEventListener(GameEvent.OnMarkNoticeDisabled, HandleNoticeMarkDisabled);

        AddEventListener(GameEvent.UpdateEventQuest, HandleUpdateEvent);

        
        UpdateBannerImage();
        UpdateQuests();
        UpdateRelics();
        UpdateEvents();
        UpdatePageNotice();

        QuestNotice.SetActive(m_clearQuestCount > 0);
        RelicsNotice.SetActive(m_gatherRelicCount > 0);
    }
    
    /// <summary>
    /// On each show the three grids are laid out again and the relic toggle is replaced by its lock
    /// object on stage 400001.
    /// </summary>
    protected void OnEnable()
    {
        GridQuest.Reposition();
        GridRelic.Reposition();
        GridEvnet.Reposition();

        var isLockMode = GameApp.User.CurrentStageTID == 400001;
        LockTapRelics.SetActive(isLockMode);
        TapRelics.SetActive(!isLockMode);
    }

    private void UpdateBannerImage()
    {
        // Stage art only while the relic tab is on and the stage is not 400001; otherwise
        // kAchievementsImage with hidden labels.
        if (TapRelics.value && GameApp.User.CurrentStageTID != 400001) {
            var stage = this.FindData<StageData>(GameApp.User.CurrentStageTID);

            // An empty texture name leaves the banner without a texture.
            if (string.IsNullOrEmpty(stage.StageTexture)) {
                StageBanner.mainTexture = null;
            } else {
            StageBanner.mainTexture = ResourceManager.LoadTexture(stage.StageTexture);
            }

            // The labels may be hidden from an earlier achievements-image call, so they are
            // re-shown before being filled.
            if (!LabelStageName.gameObject.activeSelf) { LabelStageName.SetActive(true); }
            if (!LabelStageDesc.gameObject.activeSelf) { LabelStageDesc.SetActive(true); }

            LabelStageName.key = stage.NameKey;
            LabelStageName.value = Localization.Get(stage.NameKey);
            LabelStageDesc.key = stage.DescKey;
            LabelStageDesc.value = Localization.Get(stage.DescKey);
        } else {
            StageBanner.mainTexture = ResourceManager.LoadTexture(kAchievementsImage);
            LabelStageName.SetActive(false);
            LabelStageDesc.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds event panels from every EventTapData row, reading stored progress from the user's
    /// event-quest dictionary keyed by the TID as a string. Old panels are cleared first, so an
    /// empty table also empties the grid.
    /// </summary>
    private void UpdateEvents()
    {
        // 이전꺼 삭제
        for (int i = 0; i < Events.Count; i++) {
            Destroy(Events[i].gameObject);
        }
        Events.Clear();

        bool isNotice = false;
        m_clearEventCount = 0;

        var eventArray = ServiceBase<DataService>.Instance.GetValues<EventTapData>();
        var dic = GameApp.User.GetEventQuestByDictionary();
        
        for (int i = 0; i < eventArray.Length; ++i)
        {
            var eventTapData = eventArray[i];
            // Rows with a TID of 0 or below are skipped.
            if (eventTapData.TID <= 0){ continue; }
            
            string key = eventTapData.TID.ToString();
            int currentCount = 0;
            bool isRewarded = false;
            // An event with no dictionary entry counts as progress 0 and not rewarded.
            if (dic.ContainsKey(key))
            {
                isRewarded = dic[key].rewarded;
                currentCount = dic[key].value;
            }

            
            // These two TIDs take their progress from live counts, owned pets and owned hero
            // skins, instead of the stored value.
            if(eventTapData.TID == 7100004)
            {
                currentCount = GameApp.User.GetOwningPetCount();
            }
            else if(eventTapData.TID == 7100005)
            {
                currentCount = GameApp.User.Hero.GetOwningSkinCount();
            }



            // 메뉴 알림
            if (isRewarded == false && isNotice == false && eventTapData.MaxCount <= currentCount)
            {
                // Claimable means unrewarded with progress at or above MaxCount; MaxCount 10 with
                // count 12 qualifies. Once isNotice is true, a second claimable event neither
                // changes the marker nor raises m_clearEventCount.
                isNotice = true;
                m_clearEventCount++;
            }

            // Rewarded events get no panel; unrewarded ones get one whether or not they are
            // claimable.
            if (isRewarded == false)
            {
                CreateEvent(eventTapData, currentCount);
            }
        }

        
        // EventText appears only when no panel was made, such as when every event is rewarded.
        EventText.SetActive(Events.Count <= 0);
        EventNotice.SetActive(isNotice);


        // The scroll view is enabled and reset to its start before the grid lays out the new
        // panels.
        ScrollViewEvent.enabled = true;
        ScrollViewEvent.ResetPosition();
        GridEvnet.Reposition();
        GridEvnet.enabled = true;
    }

    /// <summary>
    /// Relic rebuild for the current stage: owned, then unowned without FirstReward, then unowned
    /// with FirstReward, each bucket in TID order.
    /// </summary>
    private void UpdateRelics()
    {
        var stage = this.FindData<StageData>(GameApp.User.CurrentStageTID);
        var unGatherRelics = new List<PlayerRelic>();
        var gatherButUnFirstRewardRelics = new List<PlayerRelic>();
        var firstRewardRelics = new List<PlayerRelic>();

        // A zero bound returns before old panels are destroyed; HandleActiveStageChanged clears
        // them itself for that case.
        if (stage.MaxRelicTID == 0 || stage.MinRelicTID == 0) {
            m_gatherRelicCount = 0;
            RelicsNotice.SetActive(false);
            return;
        }
        
        // Inclusive range: bounds 5001 and 5003 visit three TIDs, skipping any with no player
        // relic record.
        for (int tid = stage.MinRelicTID; tid < (stage.MaxRelicTID + 1); tid++) {
            var relic = GameApp.User.FindPlayerRelic(tid);
            if (relic == null) { continue; }
            
            if (relic.IsOwned) {
                // Owned 먼저
                firstRewardRelics.Add(relic);
            } else {
                if (!relic.FirstReward) {
                    unGatherRelics.Add(relic);
                } else {
                    gatherButUnFirstRewardRelics.Add(relic);
                }
            }
        }

        for (int i = 0; i < Relics.Count; i++) {
            Destroy(Relics[i].gameObject);
        }
        Relics.Clear();
        
        for (int i = 0; i < firstRewardRelics.Count; i++) {
            CreateRelic(firstRewardRelics[i].TID);
        }
        
        for (int i = 0; i < unGatherRelics.Count; i++) {
            CreateRelic(unGatherRelics[i].TID);
        }
        
        for (int i = 0; i < gatherButUnFirstRewardRelics.Count; i++) {
            CreateRelic(gatherButUnFirstRewardRelics[i].TID);
        }
        
        // Only owned relics count; 2 owned out of 5 gives a count of 2 and a visible marker.
        m_gatherRelicCount = firstRewardRelics.Count;
        RelicsNotice.SetActive(m_gatherRelicCount > 0);

        // This hides EventText whatever the event list holds.
        EventText.SetActive(false);

        GridRelic.Reposition();
        GridRelic.enabled = true;
    }

    /// <summary>
    /// Quest rebuild: cleared-but-not-max quests first, then uncleared, then those where
    /// ClearMaxQuest is true.
    /// </summary>
    private void UpdateQuests()
    {
        var activeQuests = new List<PlayerQuest>();
        var completeQuests = new List<PlayerQuest>();
        var rewardedQuests = new List<PlayerQuest>();

        for (int i = 0; i < GameApp.User.Quests.Length; i++) {
            var quest = GameApp.User.Quests[i];
            // ClearMaxQuest decides whether a cleared quest goes last or is counted as claimable
            // at the front.
            if (quest.isClear) {
                if (quest.ClearMaxQuest() == true) {
                    rewardedQuests.Add(quest);
                } else {
                    completeQuests.Add(quest);
                }
            } else {
                activeQuests.Add(quest);
            }
        }

        for (int i = 0; i < Quests.Count; i++) {
            Destroy(Quests[i].gameObject);
        }
        Quests.Clear();
        
        for (int i = 0; i < completeQuests.Count; i++) {
            CreateQuest(completeQuests[i].TID);
        }
        
        for (int i = 0; i < activeQuests.Count; i++) {
            CreateQuest(activeQuests[i].TID);
        }
        
        for (int i = 0; i < rewardedQuests.Count; i++) {
            CreateQuest(rewardedQuests[i].TID);
        }
        
        // Only the front group counts toward the quest marker and page notice.
        m_clearQuestCount = completeQuests.Count;
        QuestNotice.SetActive(m_clearQuestCount > 0);

        EventText.SetActive(false);

        GridQuest.Reposition();
        GridQuest.enabled = true;
    }

    /// <summary>
    /// Spawns Panel-Event under GridEvnet with the row and computed progress. No reward callback is
    /// passed, so the panel's reward action only marks server data.
    /// </summary>
    private void CreateEvent(EventTapData eventInfo, int curCount)
    {
        var eventPanelObject = ResourceManager.Instantiate("Panel-Event", GridEvnet.transform);
        var eventPanel = eventPanelObject.GetComponent<UCPanelEvent>();
        if (eventPanel) 
        {
            eventPanel.SetDataSource(eventInfo, curCount);
            Events.Add(eventPanel);
        }
    }

    private void CreateRelic(int relicTID)
    {
        var relicPanelObject = ResourceManager.Instantiate("Panel-Relic", GridRelic.transform);
        var relicPanel = relicPanelObject.GetComponent<UCPanelRelic>();
        if (relicPanel) {
            relicPanel.SetDataSource(relicTID);
            Relics.Add(relicPanel);
        }
    }

    private void CreateQuest(int questTID)
    {
        var questPanelObject = ResourceManager.Instantiate("Panel-Quest", GridQuest.transform);
        var questPanel = questPanelObject.GetComponent<UCPanelQuest>();
        questPanel.SetDataSource(questTID);
        Quests.Add(questPanel);
    }
    
    /// <summary>
    /// One nonzero count among the three is enough; counts 0, 0 and 1 send OnQuestNoticeEnabled.
    /// </summary>
    private void UpdatePageNotice()
    {
        if (m_clearQuestCount == 0 && m_gatherRelicCount == 0 && m_clearEventCount == 0) {
            SendEvent(GameEvent.OnQuestNoticeDisabled);
        } else {
            SendEvent(GameEvent.OnQuestNoticeEnabled);
        }
    }

    /// <summary>
    /// Relic panels are destroyed up front because UpdateRelics keeps them when the new stage has a
    /// zero relic bound.
    /// </summary>
    private void HandleActiveStageChanged(object sender, GameEventArgs e)
    {
        for (int i = 0; i < Relics.Count; i++) {
            Destroy(Relics[i].gameObject);
        }
        Relics.Clear();
        
        UpdateRelics();
        UpdateBannerImage();
        UpdatePageNotice();

        // Stage 400001 forces achievements on; elsewhere, if both toggles read on, relics is
        // switched off and both toggles are re-shown.
        if (GameApp.User.CurrentStageTID == 400001) {
            TapAchievements.value = true;
        } else {
            if (TapAchievements.value && TapRelics.value) {
                TapRelics.SetActive(true);
                TapAchievements.SetActive(true);
                TapRelics.value = false;
            }
        }
    }

    /// <summary>
    /// Runs on UpdateEventQuest: a full event rebuild, then the page notice from the new count.
    /// </summary>
    private void HandleUpdateEvent(object sender, GameEventArgs e)
    {
        UpdateEvents();
        UpdatePageNotice();
    }

    private void HandleUpdateQuest(object sender, GameEventArgs e)
    {
        UpdateQuests();
        UpdatePageNotice();
    }

    private void HandleUpdateRelic(object sender, GameEventArgs e)
    {
        UpdateRelics();
        UpdatePageNotice();
    }

    /// <summary>
    /// On ItemID 31 the quest and relic markers are re-derived from stored counts; EventNotice is
    /// not touched here.
    /// </summary>
    private void HandleNoticeMarkEnabled(object sender, GameEventArgs e)
    {
        var tid = e.GetValue<int>("ItemID");
        if (tid == 31) {
            QuestNotice.SetActive(m_clearQuestCount > 0);
            RelicsNotice.SetActive(m_gatherRelicCount > 0);
        }
    }

    private void HandleNoticeMarkDisabled(object sender, GameEventArgs e)
    {
        var tid = e.GetValue<int>("ItemID");
        if (tid == 31) {
            QuestNotice.SetActive(m_clearQuestCount > 0);
            RelicsNotice.SetActive(m_gatherRelicCount > 0);
        }
    }
}
