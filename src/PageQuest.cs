/*
 * Drives a quest page with two tabs: a quest list, and a relic list for the current stage. A
 * banner shows either the stage's texture, name and description or a fixed achievements image.
 * Start registers game-event handlers and builds both lists. Each rebuild destroys the old panels,
 * spawns new ones from prefabs under a grid, and records how many entries can be claimed in
 * m_clearQuestCount or m_gatherRelicCount. UpdatePageNotice turns those counts into a page-wide
 * enabled or disabled notice event, so every handler reruns it after a rebuild.
 */
using System.Collections.Generic;
using DataModel;
using UnityEngine;
using DorroNo;

public class PageQuest : XBehaviour {

    /// <summary>
    /// Shown in place of TapRelics while the current stage TID is 400001; OnEnable toggles the two
    /// as a pair.
    /// </summary>
    public GameObject LockTapRelics;
    /// <summary>
    /// Kept active exactly while the relic toggle is on, as set by OnNotifyTapRelics.
    /// </summary>
    public GameObject LockColliderRelics;

    public UIToggle TapRelics;
    public UIToggle TapAchievements;

    public GameObject QuestNotice;
    public GameObject RelicsNotice;

    public UITexture StageBanner;
    public UILocalizeText LabelStageName;
    public UILocalizeText LabelStageDesc;

    public UIGrid GridQuest;
    public UIGrid GridRelic;

    /// <summary>
    /// Panels currently under GridQuest and GridRelic, kept so the next rebuild can destroy them
    /// before spawning new ones.
    /// </summary>
    private List<UCPanelQuest> Quests = new List<UCPanelQuest>();
    private List<UCPanelRelic> Relics = new List<UCPanelRelic>();
    /// <summary>
    /// Cleared quests that ClearMaxQuest reports false for, and owned relics, counted by the last
    /// rebuild; each drives its tab marker and, through UpdatePageNotice, the page notice.
    /// </summary>
    private int m_clearQuestCount = 0;
    private int m_gatherRelicCount = 0;

    private const string kAchievementsImage = "banner_quest";

    /// <summary>
    /// Runs when the locked relic tab is tapped: a one-button message box with the localized
    /// SYS_ERR_GET_RELICS text and no callback.
    /// </summary>
    public void OnNotifyTapLockRelics()
    {
        var text = Localization.Get("SYS_ERR_GET_RELICS");
        DlgMessageBox.Show(text, MessageBoxType.Ok, null);
    }

    /// <summary>
    /// Runs when the relic toggle changes; the banner depends on that toggle, so it is redrawn from
    /// the new value.
    /// </summary>
    public void OnNotifyTapRelics()
    {
        UpdateBannerImage();
        LockColliderRelics.SetActive(TapRelics.value);
    }

    /// <summary>
    /// Listeners are added before the first build so any later change triggers a rebuild; both list
    /// builds must run before UpdatePageNotice, which reads the counts they set.
    /// </summary>
    protected void Start()
    {
        AddEventListener(GameEvent.OnActiveStageChanged, HandleActiveStageChanged);
        AddEventListener(GameEvent.OnQuestCompleted, HandleUpdateQuest);
        AddEventListener(GameEvent.OnQuestRewarded, HandleUpdateQuest);
        AddEventListener(GameEvent.OnGatherRelic, HandleUpdateRelic);

        AddEventListener(GameEvent.OnMarkNoticeEnabled, HandleNoticeMarkEnabled);
        AddEventListener(GameEvent.OnMarkNoticeDisabled, HandleNoticeMarkDisabled);
        
        UpdateBannerImage();
        UpdateRelics();
        UpdateQuests();
        UpdatePageNotice();

        QuestNotice.SetActive(m_clearQuestCount > 0);
        RelicsNotice.SetActive(m_gatherRelicCount > 0);
    }
    
    /// <summary>
    /// Runs each time the page is shown: grids are laid out again and the relic toggle is swapped
    /// for its lock object when the stage TID is 400001.
    /// </summary>
    protected void OnEnable()
    {
        GridQuest.Reposition();
        GridRelic.Reposition();

        var isLockMode = GameApp.User.CurrentStageTID == 400001;
        LockTapRelics.SetActive(isLockMode);
        TapRelics.SetActive(!isLockMode);
    }

    private void UpdateBannerImage()
    {
        // Stage art appears only while the relic tab is on and the stage is not 400001; every
        // other case, including the achievements tab, uses kAchievementsImage with both labels
        // hidden.
        if (TapRelics.value && GameApp.User.CurrentStageTID != 400001) {
            var stage = this.FindData<StageData>(GameApp.User.CurrentStageTID);

            // An empty texture name clears the banner instead of loading a texture by that name.
            if (string.IsNullOrEmpty(stage.StageTexture)) {
                StageBanner.mainTexture = null;
            } else {
            StageBanner.mainTexture = ResourceManager.LoadTexture(stage.StageTexture);
            }

            // The else branch may have hidden these labels on an earlier call, so they are
            // re-shown before being filled.
            if (!LabelStageName.gameObject.activeSelf) { LabelStageName.SetActive(true); }
            if (!LabelStageDesc.gameObject.activeSelf) { LabelStageDesc.SetActive(true); }

            // Both the key and the resolved text for the current locale are stored on each label.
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
    /// Rebuilds relic panels for the current stage's relic TID range and sets m_gatherRelicCount
    /// from the owned ones.
    /// </summary>
    private void UpdateRelics()
    {
        var stage = this.FindData<StageData>(GameApp.User.CurrentStageTID);
        var unGatherRelics = new List<PlayerRelic>();
        var gatherButUnFirstRewardRelics = new List<PlayerRelic>();
        var firstRewardRelics = new List<PlayerRelic>();

        // A zero bound in either field means the stage has no relics; the old panels are then kept
        // and the relic count and marker are cleared.
        if (stage.MaxRelicTID == 0 || stage.MinRelicTID == 0) {
            m_gatherRelicCount = 0;
            RelicsNotice.SetActive(false);
            return;
        }
        
        // The range is inclusive: MinRelicTID 5001 and MaxRelicTID 5003 visit 5001, 5002 and 5003.
        // TIDs with no player relic record are skipped.
        for (int tid = stage.MinRelicTID; tid < (stage.MaxRelicTID + 1); tid++) {
            var relic = GameApp.User.FindPlayerRelic(tid);
            if (relic == null) { continue; }
            
            // Three buckets fix the display order: owned relics first, then unowned relics with
            // FirstReward false, then unowned ones with FirstReward true. Within a bucket the
            // order follows TID.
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

        // Old panels are destroyed only after classification, and only when the stage has nonzero
        // relic bounds.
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
        
        // Only owned relics count toward the marker; 2 owned and 3 unowned relics give
        // m_gatherRelicCount 2 and a visible RelicsNotice.
        m_gatherRelicCount = firstRewardRelics.Count;
        RelicsNotice.SetActive(m_gatherRelicCount > 0);

        // Lays the freshly spawned panels out in the grid.
        GridRelic.Reposition();
        GridRelic.enabled = true;
    }

    private void UpdateQuests()
    {
        var activeQuests = new List<PlayerQuest>();
        var completeQuests = new List<PlayerQuest>();
        var rewardedQuests = new List<PlayerQuest>();

        for (int i = 0; i < GameApp.User.Quests.Length; i++) {
            var quest = GameApp.User.Quests[i];
            // A cleared quest goes last when ClearMaxQuest returns true, otherwise first;
            // uncleared quests sit between the two groups.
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
        
        // Only the front group counts, so 1 cleared quest that is not at max among 4 uncleared
        // ones gives a count of 1 and shows QuestNotice.
        m_clearQuestCount = completeQuests.Count;
        QuestNotice.SetActive(m_clearQuestCount > 0);

        GridQuest.Reposition();
        GridQuest.enabled = true;
    }

    /// <summary>
    /// Spawns a Panel-Relic prefab under GridRelic; only an instance carrying UCPanelRelic is bound
    /// to the TID and tracked in Relics.
    /// </summary>
    private void CreateRelic(int relicTID)
    {
        var relicPanelObject = ResourceManager.Instantiate("Panel-Relic", GridRelic.transform);
        var relicPanel = relicPanelObject.GetComponent<UCPanelRelic>();
        if (relicPanel) {
            relicPanel.SetDataSource(relicTID);
            Relics.Add(relicPanel);
        }
    }

    /// <summary>
    /// Spawns a Panel-Quest prefab under GridQuest, binds it to the quest TID and tracks it for the
    /// next rebuild.
    /// </summary>
    private void CreateQuest(int questTID)
    {
        var questPanelObject = ResourceManager.Instantiate("Panel-Quest", GridQuest.transform);
        var questPanel = questPanelObject.GetComponent<UCPanelQuest>();
        questPanel.SetDataSource(questTID);
        Quests.Add(questPanel);
    }
    
    /// <summary>
    /// Either nonzero count enables the notice; 0 quests and 1 relic still send
    /// OnQuestNoticeEnabled.
    /// </summary>
    private void UpdatePageNotice()
    {
        if (m_clearQuestCount == 0 && m_gatherRelicCount == 0) {
            SendEvent(GameEvent.OnQuestNoticeDisabled);
        } else {
            SendEvent(GameEvent.OnQuestNoticeEnabled);
        }
    }
    
    /// <summary>
    /// Relic panels are destroyed here first because UpdateRelics returns early without touching
    /// them when the new stage has a zero relic bound. The banner and page notice then follow the
    /// new stage.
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

        // Stage 400001 forces the achievements toggle on. On other stages, if both toggles read
        // on, relics is switched off and both toggles are shown again.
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
    /// Completion and reward events both rebuild the whole quest list, then recompute the page
    /// notice from the new count.
    /// </summary>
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
    /// Only ItemID 31 is handled; the enabled and disabled handlers alike re-derive the markers
    /// from the stored counts rather than from the event.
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
