/*
 * Runs the HUD for a timed event stage. Entering the stage (event 1010) starts a five-minute
 * countdown on timeTracker. When it finishes, the collected items are scored and sent to the
 * server through PlayFabService: success shows the result dialog and stores the returned play
 * info, while failure offers a retry or an exit. Every exit path clears the user's current event
 * stage, raises events 1011 and 5809, and disables the timer.
 */
using System;
using DorroNo;
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using DorroNo.External;

public class UCEventHud : XBehaviour
{
    public UITimeTracker timeTracker;

    EventCoinManager m_coinManager;

    protected override void OnInit()
    {
        base.OnInit();

        // The coin manager is only looked up here, and OnClickEventInfo and RequestGameResult use
        // it without a null check, so an EventCoinManager must already be in the scene at init.
        m_coinManager = FindObjectOfType<EventCoinManager>();
    }

    /// <summary> 이벤트 맵 나가기 </summary>
    public void OnClickExitEventMap()
    {
        DlgExitEventMap.Show((dlg) => {
            if (dlg.Result == EzDialog.DialogResult.Yes)
            {
                ExitEventStage();
            }
        });
    }

    public void OnClickEventInfo()
    {
        DlgEventMapInfo.Show(m_coinManager.PlayInfo, (dlg) => {
        });
    }

    protected void OnEnable()
    {
        // Registered on enable and removed on disable, so a disabled HUD ignores stage entry and
        // never starts the countdown.
        AddEventListener(1010, HandleEnterEventStage);
    }

    protected void OnDisable()
    {
        RemoveEventListeners();
    }

    void ExitEventStage()
    {
        // 채굴정보는 Runtime Data이므로, 타이틀로 진입하지 않는 한 NULL
        GameApp.User.CurrentEventStage = null;
        // 1011 and 5809 undo 1010 and 5808: a listening gas slider clears its pause flag and its
        // rest flag and resumes its countdown.
        SendEvent(1011);
        SendEvent(5809);

        timeTracker.enabled = false;
    }

    // 게임 결과 요청.
    void RequestGameResult()
    {
        var playInfo = m_coinManager.PlayInfo;
        string roomId = playInfo.RoomId;
        var resultItems = m_coinManager.GetPlayResultItems();
        int score = DlgEventMapResult.CalcScore(resultItems);
        // NetWait is keyed by this and is released first in the callback, whatever the result.
        NetWait.Enter(this);
        // Raised before the request, so the gas countdown stays frozen until 5809 is sent on exit.
        SendEvent(5808);
        PlayFabService.ExecuteWithoutPlayStreamEvent("AddEventMapPoint", new { roomId, score }, (jsonResult) =>
        {
            NetWait.Exit(this);

            if(jsonResult != null)
            {
                // 인터벌 스코어 가산 성공.
                DlgEventMapResult.Show(m_coinManager.PlayInfo, resultItems, (dlg) =>
                {
                    ExitEventStage();
                });

                EventMapPlayInfo playInfoData = SimpleJsonEx.DeserializeSelf<EventMapPlayInfo>(jsonResult);
                m_coinManager.PlayInfo = playInfoData;
            }
            else
            {
                // 인터벌 스코어 가산 실패.
                DlgMessageBox.Show(Localization.Get("ERR_REQUIRE_RECONNECT", true), MessageBoxType.YesNo,
                    (d) =>
                    {
                        if (d.Result == EzDialog.DialogResult.Yes)
                        {
                            // A retry rescores from the coin manager and sends 5808 again; the
                            // stage is only left once the user picks No.
                            RequestGameResult();
                        }
                        else
                        {
                            ExitEventStage();
                        }
                    }, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
            }
        }, true);
    }

    void HandleEnterEventStage(object sedner, GameEventArgs e)
    {
        // 이벤트 시작 할 때 타이머 스타트
        timeTracker.enabled = true;
        timeTracker.SetTargetTimeUtc(DateTime.UtcNow.AddMinutes(5));
        // Clearing first stops listeners from stacking when the stage is re-entered; the listener
        // also removes itself, so one countdown requests the result only once.
        timeTracker.OnComplete.RemoveAllListeners();
        timeTracker.OnComplete.AddListener(() =>
        {
            RequestGameResult();
            timeTracker.OnComplete.RemoveAllListeners();
        });
    }

    [Button("Event Finish Time -1 Min.")]
    void EditorSubTargetTime()
    {
        // Editor-only shortcut for testing; it does nothing while the timer is off.
        if(Application.isEditor == true && timeTracker.enabled == true)
        {
            var time = timeTracker.GetTargetTimeUtc();
            timeTracker.SetTargetTimeUtc(time.AddMinutes(-1));
        }
    }
}
