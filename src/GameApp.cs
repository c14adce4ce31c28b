using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using PlayFab;
using UnityEngine;
using DorroNo;
using Facebook.Unity;
using GameAnalyticsSDK;
using DorroNo.External;
using DataModel;
using UnityEngine.SceneManagement;
using PlayFab.ClientModels;

public class GameApp : XGameApp
{
    private static bool mTouchEnabled = true;
    private static bool m_bReserveResetData = false;
    public static PlayerData User { get; private set; }
    public float AudioVolume = 0.5f;
    public int MaxInputCount = 2;

    public static bool TouchEnabled
    {
        get { return mTouchEnabled; }
        set
        {
            mTouchEnabled = value;
            var easyTouch = FindObjectOfType<HedgehogTeam.EasyTouch.EasyTouch>();
            if (easyTouch != null)
            {
                easyTouch.enable = value;
            }
        }
    }


    public static bool IsContentDefined(string contentName)
    {
        ContentDefine define = FindService<DataService>().Find<ContentDefine>(contentName);
        return define != null && define.Enabled;
    }

    public static ContentDefine GetDefine(string key)
    {
        ContentDefine define = FindService<DataService>().Find<ContentDefine>(key);
        if (define != null)
            return define;
        return EmptyContentDef;
    }
    public readonly static ContentDefine EmptyContentDef = new ContentDefine();
    public static string GetSystemLanguage()
    {
        if (Application.systemLanguage == SystemLanguage.Korean)
            return "Kr";
        else if (Application.systemLanguage == SystemLanguage.Japanese)
            return "Jp";
        return "Us";
    }
    static Dictionary<string, CultureInfo> m_mapCulture = new Dictionary<string, CultureInfo>
    {
        {"Kr", new CultureInfo("ko-KR")},
        {"Jp", new CultureInfo("ja-JP")},
        {"Us", new CultureInfo("en-US")},
    };
    public static CultureInfo GetCurrentCultureInfo()
    {
        if (m_mapCulture.ContainsKey(Localization.language))
        {
            return m_mapCulture[Localization.language];
        }
        return m_mapCulture["Us"];
    }

    public static void LoadUserData(object param)
    {
        User = null;
        var service = FindService<DataStorageService>();
        User = service.Load(param);

        try
        {
            // init nas handler
            var nasHandler = FindObjectOfType<DigLandNasHandler>();
            if (nasHandler != null)
            {
                nasHandler.Init(User.PlayFabId);
            }

            Log.Trace("LoadUserData complete.");

        }
        catch (Exception e)
        {
            Log.Error("Nas error, {0}", e.ToString());
        }
    }

    public static void SaveUserDataAsync(bool forceUpload = false)
    {
        if (PlayFabClientAPI.IsClientLoggedIn() && User != null)
        {
            var service = FindService<DataStorageService>();
            if (forceUpload)
            {
                service.SetUploadDirty();
            }
            ServiceManager.StartCoroutine(service.SaveAsync());
        }
    }

    public static void SaveUserData(bool forceUpload = false)
    {
        if (PlayFabClientAPI.IsClientLoggedIn() && User != null)
        {
            var service = FindService<DataStorageService>();
            if (forceUpload)
            {
                service.SetUploadDirty();
            }
            service.Save();
        }
    }

    [Conditional("DEVTEST")]
    public static void RestartWithDataReset()
    {
        var activeScene = FindGameScene();
        if (activeScene)
        {
            activeScene.ChangeScene("Splash", "FadeLoading");
            m_bReserveResetData = true;
        }
    }

    /// <summary>
    /// UICamera에서 사용하는 Touch Count 질의
    /// </summary>
    private int GetTouchInputCount()
    {
        if (!TouchEnabled)
            return 0;
        return Mathf.Min(Input.touchCount, MaxInputCount);
    }

    protected override void OnApplicationStart()
    {
#if !DEVTEST
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
#endif
        // Facebook SDK Init
        if (!FB.IsInitialized)
        {
            Log.Trace("Facebook Initializing...");
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            Log.Trace("Facebook Already Initialized.");
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
            FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
        }

        PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";
        PlayFabSettings.RequestTimeout = 30000;
        Application.targetFrameRate = -1;
        AudioListener.volume = AudioVolume;

        AudioListener.pause = false;
        EzPanel.UISortingLayer = "UI";

        //InitLanguage
        var defaultLang = GetSystemLanguage();
        Localization.language = PlayerPrefs.GetString("Language", defaultLang);

        // Event Logger
        Log.SetEventLogger(new PlayFabEventLogger());
        MaxInputCount = Mathf.Max(1, MaxInputCount);
        UICamera.GetInputTouchCount = this.GetTouchInputCount;

        InitLogFilter();
        InitService();
        LoadSpreadSheetData();

        // OneSignal 초기화
        var oneSignalInit = OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID");
        if (notificationOpenedCb is null)
        {
            notificationOpenedCb = HandleNotificationOpened;
        }

        oneSignalInit.HandleNotificationOpened(notificationOpenedCb).EndInit();
        
        // 기본 언어 Tag 전송
        OneSignal.SendTag("Language", Localization.language);
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
    }

    private static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
    }

    protected void HandleNextAppsInit()
    {
        Log.Trace("[NextApps - Naswall] Initialized.");
    }

    protected override void OnApplicationStarted()
    {
        Log.Trace("Application started");
    }

    protected override void OnApplicationPaused()
    {
        if (ActiveSceneName != "GameMain")
            return;

        UtcTimeTable.RecordTime("LastPausedTime", null);
        SaveUserData();
    }

    protected override void OnApplicationResume()
    {
#if !UNITY_EDITOR
        var paused = UtcTimeTable.FindRecordedTime("LastPausedTime");
        if (paused != null && UtcTimeTable.IsTimeOverMinutes("LastPausedTime", 60.0))
        {
            PlayerPrefs.SetInt("ReconnectOverAnHour", 1);
            UtcTimeTable.RemoveTime("LastPausedTime");
            if (ActiveSceneName == "GameMain")
            {
                var scene = FindObjectOfType<XScene>();
                if (scene != null)
                {
                    Log.Trace("Application Resume Ended!");
                    scene.ChangeScene("Splash", "FadeLoading");
                }
            }
        }
#endif
    }

    protected void OnApplicationQuit()
    {
        Log.Trace("Application Quit Began!");
        PlayerPrefs.SetString("LastPausedTime", DateTime.Now.ToString());
        SaveUserData();
        Log.Trace("Application Quit Ended!");
    }

    protected override void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
    {
        UIRoot.Broadcast(NamedMethod.ApplyFont);
    }

    protected override void OnSceneUnloaded(UnityEngine.SceneManagement.Scene scene)
    {
    }

    /// <summary>
    /// 서비스 로그 필터
    /// </summary>
    private void InitLogFilter()
    {
        LogWriter.SetIgnoreFilter(new[]
        {
            "PetStateMachine",
            "UnitStateMachine",
        });
    }

    /// <summary>
    /// 서비스 초기화
    /// 각 서비스별로 우선순위를 정확하게 지정해야 함
    /// </summary>
    private void InitService()
    {
        ServiceManager.AddService<EventService>();
        ServiceManager.AddService<DataService>();
        ServiceManager.AddService<NoticeManager>();
        ServiceManager.AddService<DataStorageService>();
    }

    private void LoadSpreadSheetData()
    {
        var dataService = FindService<DataService>();
        dataService.Load<LocaleData>("LocaleData.json");
        dataService.Load<TutorialData>("TutorialData.json");
        dataService.Load<TutorialLectureData>("TutorialLectureData.json");
        dataService.Load<DailyBonusData>("DailyBonusData.json");
        dataService.Load<RankingCoinData>("RankingCoinData.json");
        dataService.Load<UnitData>("UnitData.json");
        dataService.Load<HeroData>("HeroData.json");
        dataService.Load<SkinData>("SkinData.json");
        dataService.Load<SpecialUnitData>("SpecialUnitData.json");
        dataService.Load<SpecialUnitMissionData>("SpecialUnitMissionData.json");
        dataService.Load<UnitLevelUpCostTable>("UnitLevelUpCostTable.json");
        dataService.Load<DrillData>("DrillData.json");
        dataService.Load<DrillLevelData>("DrillLevelData.json");
        dataService.Load<CargoData>("CargoData.json");
        dataService.Load<OreData>("OreData.json");
        dataService.Load<StarData>("StarData.json");
        dataService.Load<PetData>("PetData.json");
        dataService.Load<PetAbilityData>("PetAbilityData.json");
        dataService.Load<EventTapData>("EventTapData.json");
        dataService.Load<RelicData>("RelicData.json");
        dataService.Load<QuestData>("QuestData.json");
        dataService.Load<QuestLevelData>("QuestLevelData.json");
        dataService.Load<ShopData>("ShopData.json");
        dataService.Load<StageData>("StageData.json");
        dataService.Load<BrickData>("BrickData.json");
        dataService.Load<TreasureBoxData>("TreasureBoxData.json");
        dataService.Load<HelpData>("HelpData.json");
        dataService.Load<ContentDefine>("ContentDefine.json");
        dataService.Load<XNickData>("XNickData.json");
        dataService.Load<EventStageRewardData>("EventStageRewardData.json");
    }

    public void RestoreAudioAndTimer()
    {
        AudioListener.pause = false;
        bool timeScaled = Time.timeScale < 1f || Time.timeScale > 1f;
        if (timeScaled)
        {
            Time.timeScale = 1f;
        }
    }

    #region Facebook CallBack

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            FB.Mobile.FetchDeferredAppLinkData(DeepLinkCallback);
            Log.Trace("Facebook Initialized.");
        }
        else
        {
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, "Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    private void DeepLinkCallback(IAppLinkResult result)
    {
        if (!string.IsNullOrEmpty(result.Url))
        {
            Log.Trace("Facebook DeppLink Url:{0}, Target:{1} ", result.Url, result.TargetUrl);
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            Log.Trace("Facebook DeppLink Error, {0}", result.Error);
        }
    }

    private static OneSignal.NotificationOpened notificationOpenedCb;
    #endregion
}
