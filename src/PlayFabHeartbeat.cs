/*
 * Keeps one heartbeat component that, once a PlayFab user is signed in, refreshes the shared
 * VersionInfo from title data and compares the stored login platform with this session's.
 * CoHeartbeat waits the heartbeat interval, runs the two request coroutines one after the other,
 * and then restarts itself. Each cycle therefore lasts at least ten seconds plus the time the
 * requests take.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using Newtonsoft.Json;
using PlayFab;
using DorroNo;
public class PlayFabHeartbeat : MonoBehaviour
{
    public static DateTime ServerTime { get; private set; }
    public const float kHearbeatTime = 10f;
    static object HeartbeatParam;

    bool keepWait = false;

    protected void Awake()
    {
        // An extra copy removes just this component, not its game object.
        if (FindObjectsOfType<PlayFabHeartbeat>().Length > 1)
        {
            Log.Warning("1개 이상의 PlayFabHeartbeat 컴포넌트가 생성되어 자동 삭제 되었습니다.");
            Destroy(this);
        }

        HeartbeatParam = new
        {
            MyDeviceID = XGameApp.DeviceUniqueIdentifier
        };
    }

    protected void Start()
    {
        StartCoroutine(CoHeartbeat());
    }

    void InvokeChangeToTileScene()
    {
        var scene = FindObjectOfType<XScene>();
        if (scene != null)
            scene.ChangeScene("GameTitle", "FadeLoading");
    }

    IEnumerator CoUpdateVersionInfo()
    {
        GetTitleDataRequest titleReq = new GetTitleDataRequest();
        titleReq.Keys = new List<string> { "_VersionInfo" };

        // A local flag captured by both callbacks. WaitWhile polls it each frame, so the coroutine
        // ends only after one of the callbacks has run.
        bool keepWait = true;

        PlayFabClientAPI.GetTitleData(titleReq,
        result =>
        {
            keepWait = false;

            if (result.Data.ContainsKey("_VersionInfo"))
            {
                string versionInfo = result.Data["_VersionInfo"];
                VersionInfo.Instance = JsonConvert.DeserializeObject<VersionInfo>(versionInfo);
            }
        },
        err =>
        {
            keepWait = false;

            DorroNo.External.PlayFabService.LogFailure(err);
        });

        yield return new WaitWhile(() => keepWait);
    }

    IEnumerator CoCheckLoginInfo()
    {
        GetUserDataRequest userReq = new GetUserDataRequest();
        userReq.Keys = new List<string>() { "LoginPlatform", "LoginPlatformId", "LoginDeviceId", "LoginDeviceOS" };

        bool keepWait = true;

        PlayFabClientAPI.GetUserData(userReq,
        result =>
        {
            keepWait = false;
            var info = ConnectionInfo.CreateFrom(result.Data);

            // Only a platform mismatch is reported, as a warning; nothing else is done with the
            // fetched login data.
            if (ConnectionInfo.LoginConnection.LoginPlatform != info.LoginPlatform)
            {
                Log.Warning("다른 플랫폼으로 외부에서 접속함.");
            }
        },
        err =>
        {
            keepWait = false;

            DorroNo.External.PlayFabService.LogFailure(err);
        });

        yield return new WaitWhile(() => keepWait);
    }

    // 주기적으로 서버에 가벼운 요청을 보내 버전 정보와 접속 정보를 확인합니다.
    IEnumerator CoHeartbeat()
    {
        yield return new WaitForSeconds(kHearbeatTime);

        // With no signed-in user yet, this starts a fresh cycle and ends the current one, so
        // requests are skipped until a PlayFab ID exists.
        if (GameApp.User == null || string.IsNullOrEmpty(GameApp.User.PlayFabId))
        {
            StartCoroutine(CoHeartbeat());
            yield break;
        }

        yield return CoUpdateVersionInfo();
        yield return CoCheckLoginInfo();

        StartCoroutine(CoHeartbeat());
    }
}
