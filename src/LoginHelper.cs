/*
 * Keeps track of which login platform this device last used, and links a guest PlayFab account to
 * Twitter or Facebook. The saved platform is kept in Cookie under "LoginPlatformType", and an
 * older PlayerPrefs key can be migrated into it once. Each link coroutine needs a logged-in guest.
 * It runs the external platform login, sends a PlayFab link request and waits on a flag that the
 * PlayFab callbacks clear. On success it saves the new platform, unlinks the device ID and reports
 * through LinkAccountResult. GuestWarning is a yield instruction that shows a yes/no dialog and
 * waits for the answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using DorroNo;
using DorroNo.External;


/// <summary>
/// 로그인 옵션 체크, 플랫폼 링크 요청업무 등 처리하는 유틸리티
/// </summary>
public static class LoginHelper
{
    #region Properties
    /// <summary>
    /// Reads Unity's identifier on each access; nothing is cached by this property.
    /// </summary>
    public static string UnityDrivenDeviceId
    {
        get { return SystemInfo.deviceUniqueIdentifier; }
    }
    #endregion


    #region 로그인 정보 체크 함수 모음
    //===============================================================
    /// <summary>
    /// 이전 버전 체계에서 로그인을 한 적이 있는지 여부 체크.
    /// </summary>
    public static bool HasLegacySavedLoginData()
    {
        // The -1 default marks absence, so any stored value, including 0, counts as saved legacy
        // data.
        return PlayerPrefs.GetInt(PlayerPrefsID.LoginPlatformType, -1) != -1;
    }

    /// <summary>
    /// 이전 버전 체계 로그인 정보를 새로운 체계에 저장합니다.
    /// </summary>
    public static void MigrateLegacyLoginPlatform()
    {
        // Callers should check HasLegacySavedLoginData first. With no legacy key the cast yields
        // -1, and storing -1 is the same as storing nothing.
        DorroNo.External.LoginPlatform platform =
            (DorroNo.External.LoginPlatform)PlayerPrefs.GetInt(PlayerPrefsID.LoginPlatformType, -1);
        // The value is written to the new store before the old key is deleted, so the platform
        // exists in at least one store at every step.
        SaveLocalLoginData(platform);
        PlayerPrefs.DeleteKey(PlayerPrefsID.LoginPlatformType); // 이전 로그인 키 삭제
        // Flushes both the deletion and the write to disk right away, instead of waiting for Unity
        // to save on quit.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 저장된 로그인 정보를 체크.
    /// </summary>
    public static bool HasSavedLoginData()
    {
        // Uses the same -1 sentinel, but in Cookie under the literal key "LoginPlatformType",
        // which differs from the legacy PlayerPrefs key "PlatformType".
        return Cookie.GetInt("LoginPlatformType", -1) != -1;
    }

    /// <summary>
    /// 저장되어 있는 로그인 수단을 조회.
    /// </summary>
    public static LoginPlatform GetLoginPlatform()
    {
        // Returns (LoginPlatform)(-1) when nothing is saved. That value matches neither guest
        // value, so IsGuestPlayer reports false for a device with no saved platform.
        return (LoginPlatform)Cookie.GetInt("LoginPlatformType", -1);
    }

    /// <summary>
    /// 손님으로 로그인되어 있는지 확인.
    /// </summary>
    public static bool IsGuestPlayer()
    {
        LoginPlatform platform = GetLoginPlatform();
        // Both Reserved (used by PlayFabLogin.LoginWithDeviceId for legacy guests) and LocalGuest
        // count as guest.
        return platform == LoginPlatform.Reserved || platform == LoginPlatform.LocalGuest;
    }

    /// <summary>
    /// 로그인 수단을 로컬에 저장.
    /// </summary>
    public static void SaveLocalLoginData(LoginPlatform value)
    {
        // Saves at once so the platform survives even if the app is killed.
        Cookie.SetInt("LoginPlatformType", (int)value);
        Cookie.Save();
    }
    //===============================================================
    #endregion


    #region Device 로그인 언링크
    //===============================================================
    /// <summary>
    /// Device Login 을 언링크.
    /// 게스트 보상이 겹치지 않도록, 게스트 이외 수단으로 로그인 저장 되어있는 상황에서만 수행해야 한다.
    /// </summary>
    public static void UnlinkDeviceLogin()
    {
        // The link coroutines call this only after SaveLocalLoginData has stored Twitter or
        // Facebook, so the guard passes there. A device with nothing saved also passes, because -1
        // is not a guest value.
        if (IsGuestPlayer())
        {
            Log.Error("다른 로그인 수단으로 이미 로그인 정보가 기록된 상태에서 언링크가 수행되어야 한다.");
            return;
        }

        // A missing or 0 flag means not yet unlinked. The flag becomes 1 only in the success
        // callback, so a failed request is sent again on the next call.
        if (PlayerPrefs.GetInt(PlayerPrefsID.DeviceUnlinkStatus, 0) == 0)
        {
            // The request runs in the background and this method returns before any result
            // arrives.
            PlayFabClientAPI.UnlinkAndroidDeviceID(
                new UnlinkAndroidDeviceIDRequest(),
                delegate(UnlinkAndroidDeviceIDResult res)
                {
                    // Recording success stops later calls from sending the unlink request again.
                    PlayerPrefs.SetInt(PlayerPrefsID.DeviceUnlinkStatus, 1);
                    PlayerPrefs.Save();
                },
                delegate(PlayFabError err)
                {
                    // 연결 안되있는 상황에서 언링크 할 수 있으니까 에러 처리는 로깅 남기지 않고 패스하자.
                },
                default, default);
        }
        else
        {
            // Reached when an earlier call already got a successful unlink response.
            Log.Trace("Device already unlinked.");
        }
    }
    //===============================================================
    #endregion


    #region 링크 요청
    //===============================================================
    public class LinkAccountResult
    {
        /// <summary>
        /// Set when the result is created and never changed afterwards.
        /// </summary>
        public LoginPlatform Platform { get; set; }
        /// <summary>
        /// Starts false and becomes true only after PlayFab confirms the link.
        /// </summary>
        public bool Success { get; set; }
    }

    /// <summary>
    /// 트위터 연동을 시도합니다. 스스로 실패 에러메시지를 로깅합니다.
    /// </summary>
    /// <returns></returns>
    public static IEnumerator CoLinkWithTwitter(Action<LinkAccountResult> callback)
    {
        // Each exit path below passes this same object to callback exactly once.
        LinkAccountResult cbResult = new LinkAccountResult
        {
            Platform = LoginPlatform.Twitter,
            Success = false
        };

        // Linking needs an active PlayFab session that belongs to a guest. Otherwise the coroutine
        // reports failure at once and contacts no external service.
        if (!PlayFabClientAPI.IsClientLoggedIn() || !IsGuestPlayer())
        {
            Log.Error("게스트로 먼저 로그인 되어야 함. 로직 오류.");
            callback(cbResult);
            yield break;
        }

        var platform = DorroNo.External.LoginService.CreatePlatform(DorroNo.External.LoginPlatform.Twitter);
        // Suspends the coroutine until the external Twitter login coroutine finishes.
        yield return DorroNo.External.LoginService.StartLogin(platform);
        // Not being logged in after StartLogin is treated as a cancellation: failure is reported
        // with no dialog.
        if (!platform.IsLoggedIn)
        {
            Log.Trace("User cancelled twitter login.");
            callback(cbResult);
            yield break;
        }

        // The custom ID uses the same "TwitterId-" prefix as PlayFabLogin.LoginWithTwitter, so a
        // later Twitter login finds this account. For example, user id 12345 becomes
        // "TwitterId-12345". With ForceLink false, PlayFab refuses an ID that is already tied to
        // another account.
        LinkCustomIDRequest request = new LinkCustomIDRequest
        {
            CustomId = string.Format("TwitterId-{0}", platform.User.Id),
            ForceLink = false
        };

        bool succeeded = false;
        // Both locals are captured by the PlayFab callbacks, and the coroutine polls keepWaiting
        // below.
        bool keepWaiting = true;
        PlayFabClientAPI.LinkCustomID(request,
            (LinkCustomIDResult result) =>
            {
                // Saving Twitter here, before UnlinkDeviceLogin runs, makes IsGuestPlayer false so
                // the unlink guard lets it proceed.
                LoginHelper.SaveLocalLoginData(DorroNo.External.LoginPlatform.Twitter);
                succeeded = true;
                keepWaiting = false;
            },
            (PlayFabError error) =>
            {
                // The user sees a dialog for every failure. Each branch then falls through to
                // clearing keepWaiting so the coroutine resumes.
                switch (error.Error)
                {
                    case PlayFabErrorCode.LinkedIdentifierAlreadyClaimed:
                        DlgMessageBox.Show(
                            Localization.Get("ERR_LINKED_ACCOUNT_ALREADY_CLAIMED_TWITTER", true),
                            MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                        break;
                    default:
                        DlgMessageBox.Show(
                            Localization.Get("ERR_SERVER_NOT_CONNECTED", true),
                            MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                        break;
                }

                keepWaiting = false;
            },
            default, default);

        // Checked once per frame. The coroutine stays suspended until one of the two PlayFab
        // callbacks runs.
        yield return new WaitWhile(() => keepWaiting);

        if (succeeded)
        {
            cbResult.Success = true;
            // The device login is unlinked only after the new platform is both linked and saved
            // locally.
            LoginHelper.UnlinkDeviceLogin();
        }

        callback(cbResult);
    }

    /// <summary>
    /// 페이스북 연동을 시도합니다. 스스로 실패 에러메시지를 로깅합니다.
    /// </summary>
    /// <returns></returns>
    public static IEnumerator CoLinkWithFacebook(Action<LinkAccountResult> callback)
    {
        LinkAccountResult cbResult = new LinkAccountResult
        {
            Platform = LoginPlatform.Facebook,
            Success = false
        };

        // Same guard as the Twitter link: an active guest PlayFab session is required.
        if (!PlayFabClientAPI.IsClientLoggedIn() || !IsGuestPlayer())
        {
            Log.Error("게스트로 먼저 로그인 되어야 함. 로직 오류.");
            callback(cbResult);
            yield break;
        }

        var platform = DorroNo.External.LoginService.CreatePlatform(DorroNo.External.LoginPlatform.Facebook);
        yield return DorroNo.External.LoginService.StartLogin(platform);
        // A failed or cancelled Facebook login ends with failure and no dialog.
        if (!platform.IsLoggedIn)
        {
            Log.Trace("User cancelled facebook login.");
            callback(cbResult);
            yield break;
        }

        // Uses the Facebook SDK's current access token after the platform login above.
        var request = new LinkFacebookAccountRequest
        {
            AccessToken = AccessToken.CurrentAccessToken.TokenString,
            ForceLink = false,
        };

        bool succeeded = false;
        bool keepWaiting = true;
        PlayFabClientAPI.LinkFacebookAccount(request,
            (LinkFacebookAccountResult result) =>
            {
                LoginHelper.SaveLocalLoginData(DorroNo.External.LoginPlatform.Facebook);
                succeeded = true;
                keepWaiting = false;
            },
            (PlayFabError error) =>
            {
                switch (error.Error)
                {
                    // The Facebook link has more error branches than the Twitter link. Token
                    // problems and accounts already claimed get their own messages.
                    case PlayFabErrorCode.InvalidFacebookToken:
                        DlgMessageBox.Show(
                            Localization.Get("ERR_INVALID_FACEBOOK_TOKEN", true),
                            MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                        break;
                    case PlayFabErrorCode.LinkedAccountAlreadyClaimed:
                        DlgMessageBox.Show(
                            Localization.Get("ERR_LINKED_ACCOUNT_ALREADY_CLAIMED_FACEBOOK", true),
                            MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                        break;
                    case PlayFabErrorCode.AccountAlreadyLinked:
                        // This code is logged as an error, and the user sees the same message as
                        // for LinkedAccountAlreadyClaimed.
                        Log.Error("Invalid implement exception, PlayFabErrorCode.AccountAlreadyLinked");
                        DlgMessageBox.Show(
                            Localization.Get("ERR_LINKED_ACCOUNT_ALREADY_CLAIMED_FACEBOOK", true),
                            MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                        break;
                    default:
                        DlgMessageBox.Show(
                            Localization.Get("ERR_SERVER_NOT_CONNECTED", true),
                            MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                        break;
                }

                // Every error branch ends here so the wait below can finish.
                keepWaiting = false;
            },
            default, default);

        yield return new WaitWhile(() => keepWaiting);

        if (succeeded)
        {
            cbResult.Success = true;
            // As in the Twitter flow, unlinking runs only after the Facebook platform has been
            // saved.
            LoginHelper.UnlinkDeviceLogin();
        }

        callback(cbResult);
    }
    //===============================================================
    #endregion


    #region Guest 경고창
    //===============================================================
    public class GuestWarning : CustomYieldInstruction
    {
        /// <summary>
        /// The dialog opens in the constructor, so creating the instance (for example with yield
        /// return new GuestWarning()) shows it right away.
        /// </summary>
        public GuestWarning()
        {
            DlgMessageBox.Show(Localization.Get("WARNING_GUEST_LOGIN", true), MessageBoxType.YesNo, OnDialogClosed, "OK", "TEXT_NOTICE", NGUIText.Alignment.Left);
        }

        /// <summary>
        /// False when the user picks Yes and true for any other result, so Yes means giving up
        /// guest play.
        /// </summary>
        public bool KeepGuest { get; private set; }

        /// <summary>
        /// Unity polls this each frame and resumes the waiting coroutine once it returns false.
        /// </summary>
        public override bool keepWaiting
        {
            get { return m_keepWaiting; }
        }

        public void OnDialogClosed(EzDialog dlg)
        {
            // Cleared before the result is read; both properties are set within this same call,
            // before the next poll.
            m_keepWaiting = false;

            if (dlg.Result == EzDialog.DialogResult.Yes)
            {
                KeepGuest = false;
            }
            else
            {
                KeepGuest = true;
            }
        }

        /// <summary>
        /// Starts true so the coroutine waits until the dialog closes.
        /// </summary>
        private bool m_keepWaiting = true;
    }
    //===============================================================
    #endregion
}
