/*
 * Runs checks on the device and sends usage statistics through PlayFab. Start records a baseline
 * acceleration and calls the Java helper's static Test. If Test returns true, the result is stored
 * in _RFlag and the player is reported with the comment "Android device rooting". UpdateEvent then
 * runs once a second. It counts seconds spent with timeScale above 1 and seconds with _RFlag set,
 * and sends a statistic on the first second of each hour of each count. While the flag is set it
 * also shows a video ad every three minutes. It counts changes in acceleration in _GyroEventCount.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine;
using DorroNo;
using DorroNo.External;

public class NativeAndroid : MonoBehaviour
{
    public static bool _RFlag = false;
    public static bool _Genuine = false;
    /// <summary>
    /// Goes up by at most one per UpdateEvent call, and only when the acceleration reading moved.
    /// </summary>
    public static ulong _GyroEventCount = 0;

    ulong m_rootingSeconds = 0;
    ulong m_speedHackSeconds = 0;

    float accelerationX;
    float accelerationY;
    float accelerationZ;

    protected void Start()
    {
        // Any exception in the Java call or the report is logged as a warning, and the repeating
        // update is still scheduled after this block.
        try
        {
            accelerationX = Input.acceleration.x;
            accelerationY = Input.acceleration.y;
            accelerationZ = Input.acceleration.z;

            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.obterel.digland.Helper"))
            {
                if (javaClass != null)
                {
                    _RFlag = javaClass.CallStatic<bool>("Test");
                    Log.Trace("_RFlag: " + _RFlag);

                    if (_RFlag)
                    {
                        ReportPlayerClientRequest request = new ReportPlayerClientRequest
                        {
                            ReporteeId = GameApp.User.PlayFabId,
                            Comment = "Android device rooting",
                        };

                        PlayFabClientAPI.ReportPlayer(
                            request: request,
                            resultCallback: (ReportPlayerClientResult result) => { },
                            errorCallback: (PlayFabError error) => { });
                    }
                }
                else
                {
                    Log.Warning("Java Helper class not found.");
                }
            }
        }
        catch (Exception ex)
        {
            Log.Warning(ex.ToString());
        }

        // The first call comes after one second, then one call each second.
        InvokeRepeating("UpdateEvent", 1.0f, 1.0f);
    } 

    protected void UpdateEvent()
    {
        if (Time.timeScale > 1f)
        {
            m_speedHackSeconds++;
            // The check is true on counts 1, 3601, 7201 and so on, so a statistic goes out as soon
            // as counting starts and then once per hour.
            if (m_speedHackSeconds % 3600 == 1)    // 1시간마다 전송합니다
            {
                PlayFabService.CloudScriptUpdateStatistics("SpeedHackHour");
            }
        }

        if (_RFlag)
        {
            m_rootingSeconds++;
            if (m_rootingSeconds % 3600 == 1)    // 1시간마다 전송합니다
            {
                PlayFabService.CloudScriptUpdateStatistics("RootingPlayHour");
            }

            // The counter is incremented before this check, so the first ad comes at count 180,
            // not 0.
            if (m_rootingSeconds % (3 * 60) == 0)    // 3분마다
            {
                AdMobManager.ShowVideo((bool success) => { });  // 그냥 광고 시청때와 동일하게 처리해줌
            }
        }

        // Approximately ignores tiny float noise; a real change also becomes the new baseline for
        // the next comparison.
        if (!Mathf.Approximately(Input.acceleration.x, accelerationX) ||
            !Mathf.Approximately(Input.acceleration.y, accelerationY) ||
            !Mathf.Approximately(Input.acceleration.z, accelerationZ))
        {
            accelerationX = Input.acceleration.x;
            accelerationY = Input.acceleration.y;
            accelerationZ = Input.acceleration.z;

            ++_GyroEventCount;
        }
    }
}
