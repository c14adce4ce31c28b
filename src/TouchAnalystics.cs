/*
 * MonoBehaviour that watches EasyTouch touch starts to detect automated tapping and reports it as
 * PlayFab events and cloud statistics. Awake subscribes the handler and arms three timers: a 10 s
 * capture window 60 s after each previous one ends, a refresh of PlayerLimits from user read-only
 * data every 300 s, and a per-minute touch count check. OnTouchStart bumps the per-minute counters
 * for every touch but stores positions only while a window is open; when it closes,
 * InputCountAnalytics checks the touch total against PlayerLimits.TouchLimitPerTenSec and
 * InputPatternAnalytics checks same-position repeats against TouchSamePosCount. Both checks share
 * the per-day tally kept by IncreamentReportCount.
 */
using HedgehogTeam.EasyTouch;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorroNo;
using DorroNo.External;

/// <summary>
/// 터치 패턴 분석 (일정 시간동안 제한 횟수 이상 입력, 동일 위치 반복 입력 체크)
/// </summary>
public class TouchAnalystics : MonoBehaviour
{
    private const float kMeasureTime  = 10.0f; // 측정 시간.
    private const float kMeasureTerm  = 60.0f; // 측정 텀.

    /// <summary>
    /// True only while CoTraceInput's window is open; OnTouchStart stores touches only then.
    /// </summary>
    private bool  m_tracing;
    private List<TouchInput> m_inputList = new List<TouchInput>();

    /// <summary>
    /// Holds at most one key, today's date; a new day clears it and restarts the tally at 1.
    /// </summary>
    private Dictionary<string, int> m_mapReport = new Dictionary<string, int>();

    /// <summary>
    /// 오토 탭 입력 검사용 필드 2. (기존 로직에 최소 영향받도록 구성.)
    /// </summary>
    private int     m_samplerTouchCount;
    /// <summary>
    /// Running total, time and sample list for InputContinuousAnalytics; all three are cleared
    /// whenever a sample has no touches.
    /// </summary>
    private int     m_continueTouchCount;
    /// <summary>
    /// Touches since the last per-minute check; that check moves the value into
    /// m_inputHackCountList and resets it.
    /// </summary>
    private int     m_inputHackTouchCount; // 누적 입력.
    /// <summary>
    /// Minutes that had touches; at 60 it rolls over into m_inputHackTouchHourCount.
    /// </summary>
    private int     m_inputHackTouchMin;
    /// <summary>
    /// Reaching 3 sends the Auto_Input_Abuse statistic; it resets only when ten minutes in a row
    /// have no touches.
    /// </summary>
    private int     m_inputHackTouchHourCount;
    private float   m_continuousTimeSec;
    private List<int>   m_inputHackCountList = new List<int>();
    private List<int>   m_continuousTouchCountList = new List<int>();

    /// <summary>
    /// Built from local time, so a report counts toward the device's calendar day.
    /// </summary>
    private string GetReportKey()
    {
        var now = System.DateTime.Now;
        return string.Format("{0}-{1}-{2}", now.Year, now.Month, now.Day);
    }

    private int IncreamentReportCount() // 당일 리포트 등록 횟수를 반환.
    {
		// Cloud script 에 매크로 어뷰즈 이벤트 호출
		PlayFabService.CloudScriptUpdateStatistics("Input_Macro_Abuse");

        var key = GetReportKey();
        // A missing key means the first report of a new day, so the old day's entry is dropped
        // before starting at 1.
        if (m_mapReport.ContainsKey(key) == false)
        {
            m_mapReport.Clear();
            m_mapReport.Add(key, 1);
            return 1;
        }
        return ++m_mapReport[key];
    }


    //----
    public class TouchInput
    {
        public float Time;      // 터치 시각.
        public float Tick;      // 이전 터치와의 갭.
        public float X, Y;

        public TouchInput(Gesture gs, TouchInput prevInput)
        {
            this.Time = UnityEngine.Time.time;
            // The first touch of a window has Tick 0.
            this.Tick = prevInput != null ? this.Time - prevInput.Time : 0.0f;
            this.X = gs.position.x;
            this.Y = gs.position.y;
        }
    }
    //----

    protected void Awake()
    {
        // OnDestroy removes this same handler.
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart += OnTouchStart;

        // 입력 수집 시작.
        Invoke("StartCaptureInput", kMeasureTerm);

        // 5분에 한번씩 플레이어 리밋 요청..
        InvokeRepeating("RequestPlayerLimits", 0.0f, 300f);

        // 오토 탭 어뷰징 체크.
        InvokeRepeating("InvokeInputHackAnalytics", kMeasureTerm, kMeasureTerm);
    }

    private void InvokeInputHackAnalytics() // 입력해킹 분석. 1분에 한번 체크.
    {
        if (m_inputHackTouchCount > 0)
        {
            // Minutes without touches leave this counter unchanged, so the 60 minutes need not be
            // consecutive.
            if (++m_inputHackTouchMin >= 60)
            {
                m_inputHackTouchMin = 0;
                ++m_inputHackTouchHourCount;

                // 어뷰징 하루 사용자 몇명인지 체크용 저장.
                PlayFabService.WriteEvent("player_input_hours", new { hour = m_inputHackTouchHourCount });

                // Every hour rollover from the third onward sends the statistic again.
                if (m_inputHackTouchHourCount >= 3)
                {
                    PlayFabService.CloudScriptUpdateStatistics("Auto_Input_Abuse");
                }
            }
        }
        m_inputHackCountList.Add(m_inputHackTouchCount);
        m_inputHackTouchCount = 0; // reset.
        // Every tenth check summarises the last ten minutes of counts.
        if (m_inputHackCountList.Count >= 10)
        {
            int max = int.MinValue;
            int min = int.MaxValue;
            int sum = 0;
            for (int i = 0; i < m_inputHackCountList.Count; ++i)
            {
                var v = m_inputHackCountList[i];
                sum += v;
                if (v < min) min = v;
                if (v > max) max = v;
            }
            // Integer average; ten counts summing to 455 give 45.
            sum /= m_inputHackCountList.Count;

            // 1분에 터치가 0회 이면 매크로 터치 별 의미가 없으므로.. (최소 어뷰징 범위.)
            if (max <= 0) 
            {
                // 리셋.
                m_inputHackTouchMin = 0;
                m_inputHackTouchHourCount = 0;
            }
            else
            {
                // Batches with any touches are reported with their average, minimum and maximum
                // per minute.
                PlayFabService.WriteEvent("player_input_report", new { avg = sum, min = min, max = max });
            }

            m_inputHackCountList.Clear();
        }
    }

    private void RequestPlayerLimits()
    {
        try
        {
            // The request is asynchronous, so the checks use the previous limits until the
            // callback replaces PlayerLimits.Instance; the try only catches exceptions raised
            // while sending it.
            PlayFabClientAPI.GetUserReadOnlyData(
                new GetUserDataRequest { Keys = new List<string> { "PlayerLimits" } },
                result =>
                {
                    // When the key is absent, the current limits stay in place.
                    if (result.Data.ContainsKey("PlayerLimits"))
                    {
                        var limits_value = result.Data["PlayerLimits"];
                        PlayerLimits.Instance = Newtonsoft.Json.JsonConvert.DeserializeObject<PlayerLimits>(limits_value.Value);
                    }
                },
                error =>
                {
                    Log.Error(error.ErrorMessage);
                }
            );
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.Message); 
        }
    }

    private void StartCaptureInput()
    {
        StartCoroutine(CoTraceInput());
    }

    private IEnumerator CoTraceInput()
    {
        m_tracing = true;

        float duration = 0.0f;
        m_inputList.Clear(); // 입력 시작.

        // Adds frame time until 10 s have passed, so duration ends slightly above kMeasureTime;
        // that value appears in the report messages.
        while (duration < kMeasureTime)
        {
            duration += Time.deltaTime;
            yield return null;
        }

        m_tracing = false;

        // Both checks read m_inputList before it is cleared below.
        InputCountAnalytics(duration); // 일정 횟수 이상의 터치 체크.
        InputPatternAnalytics(duration); // 일정 시간 이내 패턴 체크.

        // Because the next window is scheduled 60 s after this one ends, window starts are about
        // 70 s apart.
        m_inputList.Clear(); // 프로세스 종료.

        // 재시도..
        Invoke("StartCaptureInput", kMeasureTerm);
    }

    private void InputContinuousAnalytics(float duration) // 지정한 시간 이내 특정 터치 범위 이내에서 연속 입력 되었는지 검출.
    {
        if (m_samplerTouchCount == 0) // 입력이 안들어 왔을 경우 캐쉬하고 있지 않는다.
        {
            m_continueTouchCount = 0;
            m_continuousTimeSec = 0.0f;
            m_continuousTouchCountList.Clear();
        }
        else
        {
            // Accumulates each non-empty sample; one sample with no touches wipes the whole run.
            m_continueTouchCount += m_samplerTouchCount;
            m_continuousTimeSec += duration;
            m_continuousTouchCountList.Add(m_samplerTouchCount);

            // 연속 입력 갯수 10개 이상일 경우, 값 차이가 10 이하일 때 체크.
            if (m_continuousTouchCountList.Count > 10)
            {
                // With more than 10 samples, a total step between neighbours under 10 marks nearly
                // constant tap counts; 11 samples all equal to 20 give 0 and are reported, then
                // the list restarts either way.
                int diff = 0;
                for (int i = 1; i < m_continuousTouchCountList.Count; ++i)
                {
                    int prev_value = m_continuousTouchCountList[i - 1];
                    int curr_value = m_continuousTouchCountList[i];
                    int diff_abs = Mathf.Abs(prev_value - curr_value);
                    diff += diff_abs;
                }

                if (diff < 10)
                {
                    PlayFabService.WriteEvent("player_macro_abuse", m_continuousTouchCountList);
                }

                m_continuousTouchCountList.Clear();
            }
        }
        // The sampler count restarts on every call, whichever branch ran.
        m_samplerTouchCount = 0;
    }

    private void InputCountAnalytics(float duration) // 일정 횟가 이상 체크.
    {
        // Compares the touches stored in the window with the limit in the shared
        // PlayerLimits.Instance.
        if (m_inputList.Count > PlayerLimits.Instance.TouchLimitPerTenSec) 
        {
            // Every fifth report of the day, counting both checks, shows a video ad and sends no
            // event for this window.
            int nCount = IncreamentReportCount();
            if (nCount % 5 == 0)
            {
                // 광고 시청 유도.
                AdMobManager.ShowVideo(success => {
                });
                return;
            }

            // Reverse followed by Take(30) keeps the 30 newest touches, newest first.
            var revTouches = m_inputList.ToArray().Reverse();
            var last30Touches = revTouches.Take(30);

            PlayFabService.WriteEvent("player_tapcount_abuse",
                new
                {
                    type = "InputCountAnalytics",
                    msg = string.Format("{0:0.00}초 이내 {1}번 이상의 입력.", duration, m_inputList.Count),
                    rflag = NativeAndroid._RFlag,
                    gyroEventCount = NativeAndroid._GyroEventCount,
                    genuine = NativeAndroid._Genuine,
                    sysOS = SystemInfo.operatingSystem,
                    deviceModel = SystemInfo.deviceModel,
                    inputs = last30Touches // 마지막 30개만 event에 보냄..
                });
        }
    }

    private void InputPatternAnalytics(float duration) // 측정 구간 내 동일 위치 연속터치 패턴 체크.
    {
        List<TouchInput> inputList = new List<TouchInput>();
        int backPosCount = 0;
        // Counts each touch at the same spot as the one before it; positions A, A, A, B give 2
        // repeats.
        for (int i = 1; i < m_inputList.Count; ++i)
        {
            var prevInput = m_inputList[i - 1];
            var currInput = m_inputList[i];
            if (Mathf.Approximately(prevInput.X, currInput.X) &&
                Mathf.Approximately(prevInput.Y, currInput.Y))
            {
                backPosCount++;
                inputList.Add(currInput);
            }
        }
        if (backPosCount > PlayerLimits.Instance.TouchSamePosCount)
        {
            int nCount = IncreamentReportCount();
            // Every fifth report of the day skips the event here, without the ad the count check
            // shows.
            if (nCount % 5 == 0)
            {
                return;
            }

            var revTouches = inputList.ToArray().Reverse();
            var last30Touches = revTouches.Take(30);

            PlayFabService.WriteEvent("player_pattern_abuse",
                new
                {
                    type = "InputPatternAnalytics",
                    msg = string.Format("{0:0.00}초 이내 {1}번 이상의 동일 위치 입력.", duration, backPosCount),
                    rflag = NativeAndroid._RFlag,
                    gyroEventCount = NativeAndroid._GyroEventCount,
                    genuine = NativeAndroid._Genuine,
                    sysOS = SystemInfo.operatingSystem,
                    deviceModel = SystemInfo.deviceModel,
                    inputs = last30Touches // 마지막 30개만 event에 보냄..
                });
        }
    }


    #region [System Functions]

    protected void OnDestroy()
    {
        HedgehogTeam.EasyTouch.EasyTouch.On_TouchStart -= OnTouchStart;
    }

    private void OnTouchStart(Gesture gs)
    {
        // Both counters grow for every touch, whether or not a capture window is open.
        m_inputHackTouchCount++;
        m_samplerTouchCount++;

        if (m_tracing == false)
            return;

        // Capture touch input.
        if (m_inputList.Count > 0)
        {
            // Passing the previous touch lets TouchInput record the gap since it.
            var prevInput = m_inputList.Last();
            m_inputList.Add(new TouchInput(gs, prevInput));
        }
        else
        {
            m_inputList.Add(new TouchInput(gs, null));
        }
    }

    #endregion
}
