/*
 * Drives the main game HUD: cash and game-money counters, the cargo fill bar, the dig-depth
 * slider, the stage label, the retry-gas, retry-stage and next-stage buttons, and the event-map
 * entry button. OnInit reads the user's state into fields and refreshes every widget through the
 * Update methods, and the listeners added in Start keep them in step with later game events. The
 * current stage is shared state: the Update methods read it, it points at the event stage while
 * the event map is active, and it points back at the normal stage on exit. While the event stage
 * is shown, the normal-game listeners are removed and they are added again when it ends.
 */
using System;
using DorroNo;
using DOTweenEx = DorroNo.DOTweenEx;
using UnityEngine;
using DataModel;
using Protocol;
using AdMobMediationTest;
using Random = UnityEngine.Random;
using UnityEngine.Events;
using DorroNo.External;

public class UCHud : XBehaviour {
    public UIButton eventMapButton;

    public HudCenterButton ButtonRetryGas;
    public HudCenterButton ButtonRetryStage;
    public HudCenterButton ButtonTryNextStage;
    public UISlider BarCargoCapacity;

    public UINumberUpdater LabelCash;
    public UINumberUpdater LabelGameMoney;
    public UISlider digBrickSlider;
    public UILabel currentStageIndex;

    /// <summary>
    /// Stage that the retry buttons, the complete buttons and the dig slider read; it is replaced
    /// on stage change, on event entry and on event exit.
    /// </summary>
    private PlayerStage m_currentStage;

    /// <summary>
    /// Cached loading size for the cargo bar, updated only by cargo-loading events.
    /// </summary>
    private int m_curCapacity;
    /// <summary>
    /// Cached capacity of the cargo in use, updated only by cargo-change events.
    /// </summary>
    private int m_maxCapacity;

    /// <summary>
    /// Set only when the EVENT_MAP define exists and its TID resolves to StageData; while it is
    /// null the event-map button stays hidden.
    /// </summary>
    private StageData m_eventStageData;
    private EventCoinManager m_eventCoinManager;

    /// <summary>
    /// These widgets and panels fade out when the event stage is entered and fade back in on exit;
    /// the panels in fadeInPanelOnEventEnter do the opposite.
    /// </summary>
    public UIWidget[] fadeOutOnEventEnter;
    public UIPanel[] fadeOutPanelOnEventEnter;
    public UIPanel[] fadeInPanelOnEventEnter;

    /// <summary>
    /// NetWait.Exit runs in the callback on both success and failure, so the wait state always
    /// closes once the request answers. A null json on success falls back to the default play info.
    /// Only a Yes result creates the event stage.
    /// </summary>
    public void OnClickEnterEventMap() {
        NetWait.Enter(this);

        PlayFabService.GetUserReadOnlyData("EventMapPlayInfo", (bool success, string json) => {
            NetWait.Exit(this);
            
            if (success) {
                EventMapPlayInfo playInfo;
                if (json != null) {
                    playInfo = EventMapPlayInfo.FromJson(json);
                }
                else {
                    playInfo = EventMapPlayInfo.Default();
                }

                // Stored on the coin manager before the dialog opens, because the Yes branch reads
                // it back from there to build the event args.
                m_eventCoinManager.PlayInfo = playInfo;

                SendEvent(5808);
                DlgEnterEventMap.Show(playInfo, (dlg) => {
                    SendEvent(5809);
                    var self = dlg as DlgEnterEventMap;

                    if (self.Result == EzDialog.DialogResult.Yes) {
                        // Relies on m_eventStageData being set, which holds whenever the event-map
                        // button is visible.
                        PlayerStage stage = PlayerStage.Create(m_eventStageData.TID, true);

                        GameApp.User.CurrentEventStage = stage;

                        const int EVT_RECIEVED_EVENT_ITEMS = 1010;
                        GameEventArgs args = new GameEventArgs();
                        args.Add("PlayInfo", m_eventCoinManager.PlayInfo);
                        SendEvent(EVT_RECIEVED_EVENT_ITEMS, args);
                    }

                });

            }
            else {
                // Any failed read only shows a notice; no event is sent and no stage is created.
                DlgMessageBox.Show(
                    Localization.Get("ERR_SERVER_NOT_CONNECTED"),
                    MessageBoxType.Ok, null, "OK", "TEXT_NOTICE");
            }
        });
    }

    /// <summary>
    /// The button is disabled and its tween is cancelled first, so it cannot be pressed again while
    /// the retry or the ad is pending. Stage 400001 retries at once; every other stage runs the
    /// same reset steps inside the callback of the retry ad dialog.
    /// </summary>
    public void NotifyClickButtonRetryStage() {
        ButtonRetryStage.button.isEnabled = false;
        ButtonRetryStage.sprite.TweenCancel();

        if (GameApp.User.CurrentStageTID == 400001) {
            SendEvent(5004);
            m_currentStage.ResetBrickIndex();
            // Re-evaluates IsDiggingComplete after the reset, so the complete buttons are hidden
            // again or re-enabled to match.
            UpdateCompleteDigUI();
        }
        else {
            DlgAdvertisement.OpenForRetryAd(1004, dialog => {
                SendEvent(5004);
                m_currentStage.ResetBrickIndex();
                UpdateCompleteDigUI();
            });
        }
    }

    /// <summary>
    /// The gas brick index is set and the retry-gas button refreshed whatever the dialog result is;
    /// only a Yes result also sends event 4613.
    /// </summary>
    public void NotifyClickButtonRetryGas() {
        DlgGasLayerAd.Show(dlg => {
            m_currentStage.SetGasBrickIndex();
            UpdateRetryGas();

            if (dlg.Result == EzDialog.DialogResult.Yes) {
                SendEvent(1f, 4613, GameEventArgs.Empty);
            }
        });
    }

    /// <summary>
    /// Non-stage TIDs are ignored. Event 5006 is sent only below 400013, the same bound at which
    /// ShowCompleteDigUI disables this button, so 400012 advances and 400013 does nothing.
    /// </summary>
    public void NotifyClickButtonTryNextStage() {
        const int lastTid = 400013;
        if (!TypeID.IsStage(GameApp.User.CurrentStageTID)) {
            return;
        }

        if (GameApp.User.CurrentStageTID < lastTid) {
            SendEvent(5006);
        }
    }

    /// <summary>
    /// The event-map button starts hidden and is shown here only if the define exists, its stage
    /// data is found and the tutorial is cleared; otherwise the tutorial-complete listener from
    /// Start can show it later.
    /// </summary>
    protected override void OnInit() {
        m_eventCoinManager = FindObjectOfType<EventCoinManager>();

        eventMapButton.SetActive(false);
        if (GameApp.IsContentDefined("EVENT_MAP")) {
            int tid = (int)GameApp.GetDefine("EVENT_MAP").Value;
            var stage = FindData<StageData>(tid);

            if (stage != null) {
                m_eventStageData = stage;

                if (GameApp.User.IsClearTutorial()) {
                    eventMapButton.SetActive(true);
                }
            }
        }

        CargoData cargoData = FindData<CargoData>(GameApp.User.Cargo.UsedCargoTID);

        m_maxCapacity = cargoData.MaxCapacity;
        m_curCapacity = GameApp.User.Cargo.LoadingSize;

        // SetValue sets the counters directly on start, while the update handlers use
        // SetTargetValue.
        LabelCash.SetValue((long)GameApp.User.Cash);
        LabelGameMoney.SetValue((long)GameApp.User.GameMoney);
        // Must be assigned before the Update calls below, since each of them reads m_currentStage.
        m_currentStage = GameApp.User.GetCurrentPlayerStage();
        // For example, a stage index of 3 shows as "STAGE. 3".
        currentStageIndex.text = "STAGE. " + m_currentStage.GetStageIndex();

        UpdateRetryGas();
        UpdateCompleteDigUI();
        UpdateCargoUI();
        UpdateDigSlider();
    }

    /// <summary>
    /// The normal-game listeners are grouped in their own method so the event-stage handlers can
    /// remove them and add them back as a unit.
    /// </summary>
    protected void Start() {
        SubscribeNormalGameEvents();
        AddEventListener(GameEvents.EVT_CARGO_CHANGED, HandleCargoChanged);
        AddEventListener(GameEvents.EVT_CARGO_LOADING_CHANGED, HandleCargoLoadingChanged);
        AddEventListener(GameEvents.EVT_CASH_UPDATED, HandleCashUpdated);
        AddEventListener(GameEvents.EVT_GAME_MONEY_UPDATED, HandleGameMoneyUpdated);

        AddEventListener(GameEvents.EVT_ENTERED_EVENT_STAGE, HandleEnterEventStage);
        AddEventListener(GameEvents.EVT_EXIT_EVENT_STAGE, HandleExitEventStage);
        AddEventListener(GameEvents.EVT_COMPLETE_TUTORIAL, (s, e) => {
            eventMapButton.SetActive(m_eventStageData != null);
        });
    }

    private void SubscribeNormalGameEvents() {
        AddEventListener(GameEvents.EVT_DIG_ALL_BRICK_FOR_COMPLETE, HandleStageDiggingComplete);
        AddEventListener(GameEvents.EVT_ACTIVE_STAGE_CHANGED, HandleActiveStageChanged);
        AddEventListener(GameEvents.EVT_DIG_BRICK_INDEX_CHANGED, HandleBrickIndexChanged);
        AddEventListener(GameEvents.EVT_BREAK_GAS_BRICK, HandleFailGasBrick);
    }

    /// <summary>
    /// Each call removes by event id alone, so it undoes the matching registration in
    /// SubscribeNormalGameEvents.
    /// </summary>
    private void UnsubscribeNormalGameEvents() {
        RemoveEventListener(GameEvents.EVT_DIG_ALL_BRICK_FOR_COMPLETE);
        RemoveEventListener(GameEvents.EVT_ACTIVE_STAGE_CHANGED);
        RemoveEventListener(GameEvents.EVT_DIG_BRICK_INDEX_CHANGED);
        RemoveEventListener(GameEvents.EVT_BREAK_GAS_BRICK);
    }

    /// <summary>
    /// The stage is swapped before the refresh so the buttons and slider show the event stage. The
    /// normal listeners are removed last because HandleActiveStageChanged would otherwise reset
    /// m_currentStage to the normal stage while the event stage is shown.
    /// </summary>
    private void HandleEnterEventStage(object sender, GameEventArgs e) {
        m_currentStage = GameApp.User.CurrentEventStage;

        UpdateRetryGas();
        UpdateCompleteDigUI();
        UpdateDigSlider();

        for (int i = 0; i < fadeOutOnEventEnter.Length; i++) {
            fadeOutOnEventEnter[i].FadeOut(0.5f);
        }

        for (int i = 0; i < fadeOutPanelOnEventEnter.Length; i++) {
            fadeOutPanelOnEventEnter[i].FadeOut(0.5f);
        }

        for (int i = 0; i < fadeInPanelOnEventEnter.Length; i++) {
            fadeInPanelOnEventEnter[i].FadeIn();
        }

        UnsubscribeNormalGameEvents();
    }

    /// <summary>
    /// Mirrors HandleEnterEventStage: it restores the normal stage, reverses each fade using the
    /// default duration, and adds the normal listeners back.
    /// </summary>
    private void HandleExitEventStage(object sender, GameEventArgs e) {
        m_currentStage = GameApp.User.GetCurrentPlayerStage();

        UpdateRetryGas();
        UpdateCompleteDigUI();
        UpdateDigSlider();

        for (int i = 0; i < fadeOutOnEventEnter.Length; i++) {
            fadeOutOnEventEnter[i].FadeIn();
        }

        for (int i = 0; i < fadeOutPanelOnEventEnter.Length; i++) {
            fadeOutPanelOnEventEnter[i].FadeIn();
        }

        for (int i = 0; i < fadeInPanelOnEventEnter.Length; i++) {
            fadeInPanelOnEventEnter[i].FadeOut();
        }

        SubscribeNormalGameEvents();
    }

    /// <summary>
    /// The running tween is cancelled before FadeIn so a pending fade-out cannot hide the button
    /// again.
    /// </summary>
    private void ShowRetryGas() {
        ButtonRetryGas.parent.SetActive(true);

        var renderer = ButtonRetryGas.sprite;
        renderer.TweenCancel();
        renderer.FadeIn();
    }

    /// <summary>
    /// Both buttons are enabled, coloured white and faded in; at TID 400013 or above the next-stage
    /// button stays visible but is disabled again.
    /// </summary>
    private void ShowCompleteDigUI() {
        if (m_currentStage == null) {
            return;
        }

        ButtonRetryStage.button.isEnabled = true;
        ButtonRetryStage.label.color = Color.white;

        ButtonRetryStage.sprite.TweenCancel();
        ButtonRetryStage.sprite.FadeIn();
        ButtonRetryStage.parent.SetActive(true);

        ButtonTryNextStage.button.isEnabled = true;
        ButtonTryNextStage.label.color = Color.white;

        ButtonTryNextStage.sprite.TweenCancel();
        ButtonTryNextStage.sprite.FadeIn();
        ButtonTryNextStage.parent.SetActive(true);

        if (m_currentStage.TID >= 400013) {
            ButtonTryNextStage.button.isEnabled = false;
        }
    }

    /// <summary>
    /// The slider shows the depth that is left: if CurrentDepth / MaxDepth gives 0.25, the slider
    /// is set to 0.75.
    /// </summary>
    private void UpdateDigSlider() {
        float depth = m_currentStage.CurrentDepth / m_currentStage.MaxDepth;
        digBrickSlider.value = 1.0f - depth;
    }

    private void UpdateCargoUI() {
        // The float cast keeps the fraction, so 30 of 120 gives 0.25; Clamp01 keeps an overfull
        // cargo, such as 150 of 120, at a full bar.
        float percent = m_curCapacity / (float)m_maxCapacity;
        BarCargoCapacity.value = Mathf.Clamp01(percent);
    }

    /// <summary>
    /// The retry-gas button is visible only while the stage reports IsRepeatBrick.
    /// </summary>
    private void UpdateRetryGas() {
        if (m_currentStage.IsRepeatBrick) {
            ShowRetryGas();
        }
        else {
            ButtonRetryGas.parent.SetActive(false);
        }
    }

    /// <summary>
    /// When digging is not complete, both buttons are disabled and their parents hidden, so nothing
    /// stays clickable.
    /// </summary>
    private void UpdateCompleteDigUI() {
        if (m_currentStage.IsDiggingComplete) {
            ShowCompleteDigUI();
        }
        else {
            ButtonRetryStage.button.isEnabled = false;
            ButtonTryNextStage.button.isEnabled = false;
            ButtonRetryStage.parent.SetActive(false);
            ButtonTryNextStage.parent.SetActive(false);
        }
    }

    /// <summary>
    /// The sender is read as the PlayerCargo; only the maximum changes here and the loading size is
    /// left as it is.
    /// </summary>
    private void HandleCargoChanged(object sender, GameEventArgs e) {
        var cargo = sender as PlayerCargo;
        var cargoData = FindData<CargoData>(cargo.UsedCargoTID);

        m_maxCapacity = cargoData.MaxCapacity;
        UpdateCargoUI();
    }

    private void HandleCargoLoadingChanged(object sender, GameEventArgs e) {
        var cargo = sender as PlayerCargo;

        m_curCapacity = cargo.LoadingSize;
        UpdateCargoUI();
    }

    /// <summary>
    /// SetTargetValue lets the counters move toward the new value instead of jumping to it.
    /// </summary>
    private void HandleCashUpdated(object sender, GameEventArgs e) {
        LabelCash.SetTargetValue(e.GetValue<int>("Value"));
    }

    private void HandleGameMoneyUpdated(object sender, GameEventArgs e) {
        LabelGameMoney.SetTargetValue(e.GetValue<long>("Value"));
    }

    private void HandleStageDiggingComplete(object sender, GameEventArgs e) {
        UpdateCompleteDigUI();
    }

    /// <summary>
    /// After refreshing for the new stage, the store review is scheduled once: from stage Number 3
    /// onward, if the flag is still 0, the flag is set and saved before the 10-second Invoke, so
    /// later stage changes and sessions do not schedule it again.
    /// </summary>
    private void HandleActiveStageChanged(object sender, GameEventArgs e) {
        m_currentStage = GameApp.User.GetCurrentPlayerStage();
        currentStageIndex.text = "STAGE. " + m_currentStage.GetStageIndex();
        UpdateDigSlider();
        UpdateCompleteDigUI();
        UpdateRetryGas();

        var stage = FindData<StageData>(m_currentStage.TID);
        if (stage.Number >= 3) {
            if (PlayerPrefs.GetInt("OpenedStoreReview", 0) == 0) {
                PlayerPrefs.SetInt("OpenedStoreReview", 1);
                PlayerPrefs.Save();
                Invoke(nameof(OpenReview), 10);
            }
        }
    }

    /// <summary>
    /// The review dialog shows only when no panel is on top; otherwise it retries every 10 seconds
    /// until none is.
    /// </summary>
    void OpenReview() {
        if (EzPanel.TopPanel == null) {
            DlgStoreReview.Show(null);
        }
        else {
            Invoke(nameof(OpenReview), 10);
        }
    }

    private void HandleBrickIndexChanged(object sender, GameEventArgs e) {
        UpdateDigSlider();
    }

    /// <summary>
    /// Breaking a gas brick shows the retry button at once, without checking IsRepeatBrick.
    /// </summary>
    private void HandleFailGasBrick(object sender, GameEventArgs e) {
        ShowRetryGas();
    }
}
