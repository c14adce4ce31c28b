using PlayFab;
using PlayFab.ClientModels;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DorroNo;
using DorroNo.External;
using HedgehogTeam.EasyTouch;

#if UNITY_ANDROID
using GooglePlayGames;
#endif

public class SceneGameTitle : XScene {
    public GameObject touchHere;
    public UCLoginButtonGroup loginButtonGroup;
    public Transform prologueTrans;

    private bool m_enableTap = true;
    private bool m_isPlayingPrologue;
    private bool m_isNewlyCreated;
    private bool m_isNullDisplayName;    // DisplayName 체크
    private bool m_isOpenedUserAgreement;
    private LoginMessage m_loginMessage;

    public string AppleId;
    public string AndroidPackageId = "com.obterel.digland";

    #region XScene Members
    protected override void OnCreateScene() {
    }

    protected override void OnDestroyScene() {
    }

    protected override void OnEnterScene() {
        loginButtonGroup.SetActive(false);

        if (PlayerPrefs.HasKey("MuteBackgroundMusic")) {
            if (PlayerPrefs.GetInt("MuteBackgroundMusic") > 0) {
                m_audio.Stop();
            }
        }
    }

    protected override void OnExitScene() {
    }
    #endregion

    #region Common
    void ShowTermsOfUseAgreement(Action<bool> callback) {
        if (DlgTerms.NeedAgreement()) {
            DlgTerms.Show(delegate (EzDialog dlg) {
                callback(dlg.Result == EzDialog.DialogResult.OK);
            });
        }
        else {
            callback(true);
        }
    }

    bool DeviceIdCheck() {
        return true;
    }

    void InvokeResetTapDelay() {
        m_enableTap = true;
    }

    #endregion

    #region Select Platform
    void ShowSelectPlatformWithoutGuest() {
        loginButtonGroup.Show(false);
    }

    void ShowSelectPlatform() {
        loginButtonGroup.Show(true);
    }
    #endregion

    #region Tap Event
    protected override void OnTap(Gesture gesture) {
        if (m_enableTap == false) {
            return;
        }

        m_enableTap = false;
        Invoke("InvokeResetTapDelay", 0.25f);

        if (m_isPlayingPrologue) {
            return;
        }

        if (m_isOpenedUserAgreement) {
            return;
        }

        m_isOpenedUserAgreement = true;
        ShowTermsOfUseAgreement(delegate (bool agree) {
            m_isOpenedUserAgreement = false;

            if (agree == false) {
                return;
            }

            if (Application.isEditor == false) {
                if (LoginHelper.HasSavedLoginData()) {
                    StartCoroutine(LoginAsync(LoginHelper.GetLoginPlatform()));
                }
                else if (LoginHelper.HasLegacySavedLoginData()) {
                    LoginHelper.MigrateLegacyLoginPlatform();
                    StartCoroutine(LoginAsync(LoginHelper.GetLoginPlatform()));
                }
                else {
                    ShowSelectPlatform();
                }
            }
            else {
                StartCoroutine(LoginAsync(LoginPlatform.LocalGuest));
            }
        });
    }
    #endregion

    #region Maintenance & Version Check

    bool isShowDlgMaintenance;
    bool CheckIsMaintenance() {
        bool isMaintenance = VersionInfo.Instance.IsMaintenance();
        if (isMaintenance) {
            if (!isShowDlgMaintenance) {
                isShowDlgMaintenance = true;
                var mi = VersionInfo.Instance.Maintenance;
                var began = mi.Began.ToLocalTime();
                var ended = mi.Ended.ToLocalTime();
                DlgMaintenance.Show(began, ended, (dlg) => isShowDlgMaintenance = false);
            }
        }
        return isMaintenance;
    }

    bool isShowDlgForceUpdate;
    bool CheckNeedForceUpdate() {
        bool needUpdate = VersionInfo.Instance.NeedStoreUpdate();
        if (needUpdate) {
            if (!isShowDlgForceUpdate) {
                isShowDlgForceUpdate = true;
                Lw.Trace("강제 업데이트가 필요합니다. {0} -> {1}", Application.version, VersionInfo.Instance.GetForceUpdateVersion());

                DlgMessageBox.Show(
                    Localization.Get("SYS_ERR_IS_NOT_LATEST_VERSION"),
                    MessageBoxType.Ok,
                    (dialog) => {
                        isShowDlgForceUpdate = false;
                        LaunchStore();
                    });
            }
        }
        return needUpdate;
    }

    public void LaunchStore() {
        #if UNITY_ANDROID
        string url = "market://details?id=" + AndroidPackageId;
        Application.OpenURL(url);
        #elif UNITY_IPHONE
        string url = "itms-apps://itunes.apple.com/app/id" + AppleId;
        Application.OpenURL(url);
        #else
        #endif
    }
    #endregion


    void BeganLoginProgress() {
        loginButtonGroup.SetActive(false);
        GameNotice.Show(Localization.Get("TEXT_AUTH_PROGRESS"), float.MaxValue);
    }

    void TryEnterPrologue() {
        if (m_isNewlyCreated == false) {
            TryEnterGameMain();
            return;
        }

        m_isPlayingPrologue = true;
        var go = ResourceManager.Instantiate("CP_Prologue", prologueTrans);
        var prologue = go.GetComponent<Prologue>();
        prologue.SetDataSource(delegate () {
            TryEnterGameMain();
        });
    }

    void TryEnterGameMain() {
        ChangeScene("GameMain", "FadeLoading");
    }

    void TryEnterDlgNickName() {
        DlgChangeNick.ShowForFirstLogin(delegate (EzDialog dlg) {
            GameApp.User.NickName = (dlg as DlgChangeNick).ChangedNickName;
            TryEnterPrologue();
        });
    }

    void LastLoginProgress(bool success) {
        if (success) {
            GameNotice.Show(Localization.Get("TEXT_AUTH_COMPLETE"), 2.3f);
            if (m_isNullDisplayName) {
                TryEnterDlgNickName();
            }
            else {
                TryEnterPrologue();
            }
        }
        else {
            GameNotice.Show(Localization.Get("TEXT_AUTH_FAILED"), 2.3f);
        }
    }

    void EndedLoginProgress(bool success) {

        if (m_loginMessage == null) {
            LastLoginProgress(success);
            return;
        }

        string text = m_loginMessage.GetCurrentLanguageText();
        if (!string.IsNullOrEmpty(text)) {
            DlgMessageBox.Show(
                text,
                MessageBoxType.Ok,
                (dlg) => {
                    LastLoginProgress(success);
                });
        }        
        else {
            LastLoginProgress(success);
        }
    }

    IEnumerator LoginAsync(LoginPlatform platform) {
        BeganLoginProgress();
        NetWait.Enter(this)
            .SetShowDelay(10.0f);

        bool isLoggedIn = false;

        /// Check Display Name
        m_isNullDisplayName = true;



        var playFabLogin = GetComponent<PlayFabLogin>();
        Log.Trace("Try Login with {0}", platform);
        if (platform == LoginPlatform.Facebook) {
            yield return playFabLogin.LoginWithFacebook(delegate (bool error, LoginResult result) {
                isLoggedIn = PostProcessLogin(platform, error, result);
            });
        }
        else if (platform == LoginPlatform.Twitter) {
            yield return playFabLogin.LoginWithTwitter(delegate (bool error, LoginResult result) {
                isLoggedIn = PostProcessLogin(platform, error, result);
            });
        }
        else if (platform == LoginPlatform.GooglePlay) {
            yield return playFabLogin.LoginWithGooglePlay(delegate (bool error, LoginResult result) {
                isLoggedIn = PostProcessLogin(platform, error, result);
            });
        }
        else if (platform == LoginPlatform.LocalGuest) {
            yield return playFabLogin.LoginWithDeviceId(delegate (bool error, LoginResult result) {
                isLoggedIn = PostProcessLogin(platform, error, result);
            }, null, false);
        }
        else {
            yield return playFabLogin.LoginWithDeviceId(delegate (bool error, LoginResult result) {
                isLoggedIn = PostProcessLogin(platform, error, result);
            }, null, true);
        }

        if (isLoggedIn) {
            yield return PlayFabService.GetBuyLimitStatisticsAsync(delegate (List<StatisticValue> statistics) {
                foreach (var statistic in statistics) {
                    PlayerPrefs.SetInt(statistic.StatisticName, statistic.Value);
                    Lw.Debug("PlayerPrefs Update - Key: {0}, Value: {1})", statistic.StatisticName, statistic.Value);
                }
            });

            if (LoginHelper.IsGuestPlayer()) {
                NetWait.Exit(this);
                LoginHelper.GuestWarning gw = new LoginHelper.GuestWarning();
                yield return gw;

                if (!gw.KeepGuest) {
                    ShowSelectPlatformWithoutGuest();
                    yield break;
                }
            }
            else {
                NetWait.Exit(this);
            }
        }
        else {
            NetWait.Exit(this);
        }

        EndedLoginProgress(isLoggedIn);
    }

    void TryGetLoginMessage(LoginResult result) {
        try {
            m_loginMessage = null;
            var titleData = result.InfoResultPayload.TitleData;
            if(titleData != null && titleData.ContainsKey("_LoginMessage")) {
                m_loginMessage = JsonConvert.DeserializeObject<LoginMessage>(titleData["_LoginMessage"]);
            }
        }
        catch {
            Log.Warning("Login Error #TryGetLoginMessage");
        }
    }

    bool PostProcessLogin(LoginPlatform platform, bool error, LoginResult result) {

        // Check Version
        if (CheckNeedForceUpdate()) {
            return false;
        }

        if (CheckIsMaintenance()) {
            return false;
        }

        TryGetLoginMessage(result);

        Log.Trace("SignUpResponse error: {0}", error);
        if (result != null) {
            Log.Trace("SignUpResponse PlayFabId: {0}, NewlyCreated: {1} ", result.PlayFabId, result.NewlyCreated);
            m_isNewlyCreated = result.NewlyCreated;

            // Event Quest Restore
            if (result.InfoResultPayload != null) {
                var userReadOnlyData = result.InfoResultPayload.UserReadOnlyData;
                if (userReadOnlyData != null && userReadOnlyData.ContainsKey("EventQuest")) {
                    var userDataRecord = userReadOnlyData["EventQuest"];
                    var eventQuestDict = JsonConvert.DeserializeObject<Dictionary<string, PlayerEventInfo>>(userDataRecord.Value);
                    GameApp.User.SetEventQuestByDictionary(eventQuestDict);
                }

                // Check NickName
                if (result.InfoResultPayload.AccountInfo != null && result.InfoResultPayload.AccountInfo.TitleInfo != null)
                {
                    var displayName = result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName;
                    m_isNullDisplayName = string.IsNullOrEmpty(displayName);
                    GameApp.User.NickName = displayName;
                }
            }
        }
        else {
            m_isNewlyCreated = false;
        }

        if (error == false) {
            LoginHelper.SaveLocalLoginData(platform);
            return true;
        }

        return false;
    }

    public void OnLinkWithPlatformResult(LoginHelper.LinkAccountResult result) {
        NetWait.Exit(this);
        if (result.Success) {
            EndedLoginProgress(true);
        }
    }
    
    public void TapFacebookLogin() {
        if (LoginHelper.IsGuestPlayer()) {
            NetWait.Enter(this)
                .SetShowDelay(10.0f);
            StartCoroutine(LoginHelper.CoLinkWithFacebook(OnLinkWithPlatformResult));
        }
        else {
            StartCoroutine(LoginAsync(LoginPlatform.Facebook));
        }
    }

    public void TapGuestLogin() {
        DlgMessageBox.Show(
           Localization.Get("WARNING_GUEST_LOGIN"),
            MessageBoxType.YesNo,
            (dlg) => {
                if (dlg.Result != EzDialog.DialogResult.Yes) {
                    if (DeviceIdCheck()) {
                        StartCoroutine(LoginAsync(LoginPlatform.LocalGuest));
                    }
                }
            },
            "OK",
            "TEXT_NOTICE",
            NGUIText.Alignment.Left
       );

    }

    public void TapTwitterLogin() {
        if (LoginHelper.IsGuestPlayer()) {
            NetWait.Enter(this)
                .SetShowDelay(10.0f);
            StartCoroutine(LoginHelper.CoLinkWithTwitter(OnLinkWithPlatformResult));
        }
        else {
            StartCoroutine(LoginAsync(LoginPlatform.Twitter));
        }
    }
    
    public void TapGooglePlayLogin()
    {    
        if (LoginHelper.IsGuestPlayer())
        {
            Log.Error("Not implement");
        }
        else
        {
            StartCoroutine(LoginAsync(LoginPlatform.GooglePlay));
        }
    }

}
