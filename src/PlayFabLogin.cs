/*
 * Logs the player into PlayFab through Facebook, Twitter, Google Play or an Android device ID, and
 * can refresh the session without creating an account. Each login coroutine runs the external
 * login through LoginService, then sends a PlayFab login with CreateAccount true and full combined
 * info. It then waits on a flag that the PlayFab callbacks clear. On success,
 * PostProcessLoginResult applies server title data, checks version and maintenance, uploads
 * connection info, wipes local saves when required and loads user data. It reports through
 * HandleLoginResult, whose first argument is true on error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using Security;
using UnityEngine;
using DorroNo;
using DorroNo.External;


public class PlayFabLogin : PlayFabBehaviour
{
    #region Login Flow..

    /// <summary>
    /// Logs in again with the device ID to get a fresh session ticket. The callback gets true only
    /// when PlayFab returns a non-null result.
    /// </summary>
    public static void UpdateSessionTicket(Action<bool> callback)
    {
        // Feeding varibles
        var androidDevice = SystemInfo.deviceModel;
        // Uses XGameApp.DeviceUniqueIdentifier, while LoginWithDeviceId uses the guest platform's
        // user id.
        var androidDeviceId = XGameApp.DeviceUniqueIdentifier;
        var os = SystemInfo.operatingSystem;

        // Create Request
        var request = new LoginWithAndroidDeviceIDRequest
        {
            AndroidDevice = androidDevice,
            AndroidDeviceId = androidDeviceId,
            OS = os,
            CreateAccount = false,
            InfoRequestParameters = CreateSessionTicketRequestParams()
        };

        // CreateAccount is false, so a device ID with no PlayFab account comes back as an error
        // and the callback gets false.
        PlayFabClientAPI.LoginWithAndroidDeviceID(request,
            // Succeed
            result =>
            {
                callback.Invoke(result != null);
            },

            // Failed
            error =>
            {
                LogFailure(error);
                callback.Invoke(false);
            },
            null, null);
    }

    /// <summary>
    /// An error value of true means failure. The result is null when PlayFab was never reached or
    /// rejected the login, and non-null when post-processing failed. It is also passed with error
    /// false when maintenance or a store update blocks the login.
    /// </summary>
    public delegate void HandleLoginResult(bool error, LoginResult result);
    #endregion


    #region Facebook Login

    /// <summary>
    /// PlayFab 친화적 InfoRequestParameters
    /// </summary>
    /// <returns></returns>
    private GetPlayerCombinedInfoRequestParams CreateLoginInfoRequestParams()
    {
        // Full info is needed because PostProcessLoginResult reads TitleData and UserData from
        // InfoResultPayload.
        GetPlayerCombinedInfoRequestParams info = new GetPlayerCombinedInfoRequestParams
        {
            GetUserAccountInfo = true,
            GetUserInventory = true,
            GetUserVirtualCurrency = true,
            GetUserData = true,
            GetUserReadOnlyData = true,
            GetCharacterInventories = true,
            GetCharacterList = true,
            GetTitleData = true,
            GetPlayerStatistics = true,
            GetPlayerProfile = true,
            ProfileConstraints = new PlayerProfileViewConstraints
            {
                ShowDisplayName = true,
                ShowLastLogin = true,
                ShowBannedUntil = true,
                ShowStatistics = true,
                ShowCampaignAttributions = true,
            }
        };

        return info;
    }

    /// <summary>
    /// 세션 타임 갱신요청용 인포 리퀘스트
    /// 리퀘스트 최대한 감소시킴
    /// </summary>
    private static GetPlayerCombinedInfoRequestParams CreateSessionTicketRequestParams()
    {
        // Every flag is false because refreshing the ticket needs none of the combined player
        // data.
        GetPlayerCombinedInfoRequestParams info = new GetPlayerCombinedInfoRequestParams
        {
            GetUserAccountInfo = false,
            GetUserInventory = false,
            GetUserVirtualCurrency = false,
            GetUserData = false,
            GetUserReadOnlyData = false,
            GetCharacterInventories = false,
            GetCharacterList = false,
            GetTitleData = false,
            GetPlayerStatistics = false,
            GetPlayerProfile = false,
            ProfileConstraints = new PlayerProfileViewConstraints
            {
                ShowDisplayName = false,
                ShowLastLogin = false,
                ShowBannedUntil = false,
                ShowStatistics = false,
                ShowCampaignAttributions = false,
            }
        };

        return info;
    }

    /// <summary>
    /// 페이스북 로그인 시도. 에러메시지는 여기서 직접 로깅
    /// </summary>
    public IEnumerator LoginWithFacebook(HandleLoginResult callback)
    {
        // Facebook login follows the common pattern: external login, then a PlayFab request, then
        // a wait.
        var platform = LoginService.CreatePlatform(DorroNo.External.LoginPlatform.Facebook);
        yield return LoginService.StartLogin(platform);

        if (!platform.IsLoggedIn)
        {
            // Cancellation reports an error with a null result, so callers cannot tell it apart
            // from a PlayFab failure by the arguments alone.
            callback(true, null);
            Log.Trace("User cancelled facebook login.");
            yield break;
        }

        // With CreateAccount true, a first login creates a new PlayFab account.
        // PostProcessLoginResult then sees NewlyCreated and wipes local saves.
        LoginWithFacebookRequest request = new LoginWithFacebookRequest
        {
            AccessToken = AccessToken.CurrentAccessToken.TokenString,
            CreateAccount = true,
            InfoRequestParameters = CreateLoginInfoRequestParams()
        };

        bool keepWaiting = true;
        PlayFabClientAPI.LoginWithFacebook(request,
            (LoginResult result) => {
                // Post-processing runs synchronously inside the PlayFab callback, so the caller's
                // callback fires before keepWaiting is cleared.
                PostProcessLoginResult(platform, result, callback);
                keepWaiting = false;
            },
            (PlayFabError error) => {
                PlayFabBehaviour.LogFailure(error);
                callback(true, null);
                keepWaiting = false;
            },
            default, default);

        yield return new WaitWhile(() => keepWaiting);
    }

    #endregion

    #region Device ID Login

    /// <summary>
    /// 디바이스 아이디로 로그인을 시도합니다.
    /// 에러메시지는 여기서 직접 로깅
    /// </summary>
    public IEnumerator LoginWithDeviceId(HandleLoginResult callback, string customId = null, bool legacyGuest = false)
    {
        // legacyGuest chooses Reserved instead of LocalGuest, and IsGuestPlayer treats both as
        // guest.
        var platform = LoginService.CreatePlatform(
            legacyGuest ? DorroNo.External.LoginPlatform.Reserved : DorroNo.External.LoginPlatform.LocalGuest);
        yield return LoginService.StartLogin(platform);

        // Feeding variables
        var androidDevice = SystemInfo.deviceModel;
        // The device ID comes from the guest platform's user, not from SystemInfo.
        var androidDeviceId = platform.User.Id;
        var os = SystemInfo.operatingSystem;

        LoginWithAndroidDeviceIDRequest request = new LoginWithAndroidDeviceIDRequest
        {
            AndroidDevice = androidDevice,
            AndroidDeviceId = androidDeviceId,
            OS = os,
            CreateAccount = true,
            InfoRequestParameters = CreateLoginInfoRequestParams(),
        };

        bool keepWaiting = true;
        PlayFabClientAPI.LoginWithAndroidDeviceID(request,
            (LoginResult result) => {
                PostProcessLoginResult(platform, result, callback);
                keepWaiting = false;
            },
            (PlayFabError error) => {
                PlayFabBehaviour.LogFailure(error);
                callback(true, null);
                keepWaiting = false;
            },
            default, default);

        yield return new WaitWhile(() => keepWaiting);
    }
    #endregion

    #region Twitter Login

    /// <summary>
    /// 트위터로 로그인을 시도합니다.
    /// 에러메시지는 여기서 직접 로깅.
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator LoginWithTwitter(HandleLoginResult callback)
    {
        var platform = LoginService.CreatePlatform(DorroNo.External.LoginPlatform.Twitter);
        yield return LoginService.StartLogin(platform);

        if (!platform.IsLoggedIn)
        {
            callback(true, null);
            Log.Trace("User cancelled twitter login.");
            yield break;
        }

        // The "TwitterId-" prefix matches LoginHelper.CoLinkWithTwitter, so an account linked
        // there is found here.
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            CustomId = "TwitterId-" + platform.User.Id,
            CreateAccount = true,
            InfoRequestParameters = CreateLoginInfoRequestParams(),
        };

        bool keepWaiting = true;
        PlayFabClientAPI.LoginWithCustomID(request,
            (LoginResult result) => {
                PostProcessLoginResult(platform, result, callback);
                keepWaiting = false;
            },
            (PlayFabError error) => {
                PlayFabBehaviour.LogFailure(error);
                callback(true, null);
                keepWaiting = false;
            },
            default, default);

        yield return new WaitWhile(() => keepWaiting);
    }

    #endregion

    #region Google Play Login
    /// <summary>
    /// 구글 플레이 로그인.
    /// </summary>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator LoginWithGooglePlay(HandleLoginResult callback)
    {
        var platform = LoginService.CreatePlatform(DorroNo.External.LoginPlatform.GooglePlay);
        yield return LoginService.StartLogin(platform);
        if (!platform.IsLoggedIn)
        {
            callback(true, null);
            Log.Trace("User cancelled google-play login.");
            yield break;
        }

        // Create Request
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
        {
            CustomId = "GooglePlay-" + platform.User.Id,
            CreateAccount = true,
            InfoRequestParameters = CreateLoginInfoRequestParams(),
        };

        bool keepWaiting = true;
        PlayFabClientAPI.LoginWithCustomID(request,
            delegate (LoginResult result)
            {
                PostProcessLoginResult(platform, result, callback);
                keepWaiting = false;
            },
            delegate (PlayFabError error)
            {
                PlayFabBehaviour.LogFailure(error);
                callback(true, null);
                keepWaiting = false;
            },
            default, default);

        yield return new WaitWhile(() => keepWaiting);
    }

    #endregion

    #region Login Common


    /// <summary>
    /// Applies optional server title data over local tables. Any missing key is simply skipped, and
    /// a null dictionary does nothing.
    /// </summary>
    private void OverrideTitleData(Dictionary<string, string> titleData)
    {
        if (titleData == null)
            return;

        DataService dataSrv = XGameApp.FindService<DataService>();

        // 데이터 관련은 remote localization 이 우선. 이후 content 처리.
        if (titleData.ContainsKey("RemoteLocaleData"))
        {
            string str = titleData["RemoteLocaleData"];
            // A JSON object whose values each carry a StrID and its Kr, Jp and Us text. Each
            // string is set for all three languages before any content tables are reloaded.
            var remoteLocaleData = JsonConvert.DeserializeObject<Dictionary<string, DataModel.RemoteLocaleData>>(str);

            foreach (var data in remoteLocaleData.Values)
            {
                Localization.Set("Kr", data.StrID, data.Kr);
                Localization.Set("Jp", data.StrID, data.Jp);
                Localization.Set("Us", data.StrID, data.Us);
            }
        }

        if (titleData.ContainsKey("ContentDefine"))
        {
            dataSrv.Reload<DataModel.ContentDefine>(titleData["ContentDefine"]);
        }

        if (titleData.ContainsKey("OreData"))
        {
            dataSrv.Reload<DataModel.OreData>(titleData["OreData"]);
        }

        if (titleData.ContainsKey("HeroData"))
        {
            dataSrv.Reload<DataModel.HeroData>(titleData["HeroData"]);
        }

        if (titleData.ContainsKey("DrillLevelData"))
        {
            dataSrv.Reload<DataModel.DrillLevelData>(titleData["DrillLevelData"]);
        }

        if (titleData.ContainsKey("ShopData"))
        {
            dataSrv.Reload<DataModel.ShopData>(titleData["ShopData"]);
        }

        if (titleData.ContainsKey("RankingCoinData"))
        {
            dataSrv.Reload<DataModel.RankingCoinData>(titleData["RankingCoinData"]);
        }

        if (titleData.ContainsKey("ServerCoinDrop"))
        {
            dataSrv.Reload<DataModel.ServerCoinDrop>(titleData["ServerCoinDrop"]);

            // 최초 로드 이후 즉시 오버라이드
            DataModel.ServerCoinDrop[] items = dataSrv.GetValues<DataModel.ServerCoinDrop>();
            foreach (var item in items)
            {
                var stgData = dataSrv.Find<DataModel.StageData>(item.TID);
                if (stgData != null) stgData.Override(item);
            }
        }
    }

    /// <summary>
    /// 로그인 성공하면 후처리
    /// </summary>
    /// <param name="platform"></param>
    /// <param name="result"></param>
    /// <param name="callback"></param>
    private void PostProcessLoginResult(ILoginPlatform platform, LoginResult result, HandleLoginResult callback)
    {
        // Work happens in two guarded phases. A failure in the first reports an error and skips
        // loading user data; the second loads the data and always ends by deleting the local save.
        Log.Trace("Login '{0}' succeeded.", platform.PlatformName);

        // 어뷰징 검사 조건에 필요해서 연결정보를 서버에 반영
        try
        {
            // 타이틀데이터 ovverride 처리. 버전 제한과 같은 사용처리
            OverrideTitleData(result.InfoResultPayload.TitleData);

            OneSignal.SendTag("PlayFabId", result.PlayFabId);

            // Indexing throws if "_VersionInfo" is missing or TitleData is null. The catch below
            // turns that into callback(true, result).
            string strVersionInfo = result.InfoResultPayload.TitleData["_VersionInfo"];
            VersionInfo.Instance = JsonConvert.DeserializeObject<VersionInfo>(strVersionInfo);
            // A blocked login reports error false and returns at once. It skips the user-data
            // update, the local wipe, LoadUserData and the finally block of the second phase.
            if (VersionInfo.Instance.IsMaintenance() || VersionInfo.Instance.NeedStoreUpdate())
            {
                callback(false, result);
                return;
            }

            // 타이틀 사용료 절감을 위해 로그인 성공시마다 갱신
            // 로그인 성공과 독립시킴 거의 상수 데이터만 처리되게
            var request = new UpdateUserDataRequest
            {
                Permission = UserDataPermission.Public,
                Data = new Dictionary<string, string>()
            };
            // ConnectionInfo is set from the platform first, so ToFill writes that platform's
            // connection data into the request.
            ConnectionInfo.SetLoginConnection(platform);
            ConnectionInfo.LoginConnection.ToFill(request.Data);
            request.Data.Add("ClientVersion", Application.version);
            request.Data.Add("UserAgreementVersion", PlayerPrefs.GetString(PlayerPrefsID.UserAgreementVersion, null));

            // 서버 데이터 리셋
            bool removeLocalSave = false;
            var userData = result.InfoResultPayload.UserData;
            // "RemoveLocal" is a server-set reset flag. bool.TryParse accepts "true" in any case,
            // and anything else leaves it false. When the flag is true, the key is removed in the
            // same request so the reset happens once.
            if (userData.ContainsKey("RemoveLocal"))
            {
                var removeLocalSaveStr = userData["RemoveLocal"].Value;
                bool.TryParse(removeLocalSaveStr, out removeLocalSave);
                if (removeLocalSave)
                {
                    request.KeysToRemove = new List<string>() { "RemoveLocal" };
                }
            }

            // Sent in the background with both results ignored, so login continues without waiting
            // for it.
            PlayFabClientAPI.UpdateUserData(request,
                (UpdateUserDataResult res) => { },
                (PlayFabError err) => { });

            // Local saves and prefs are wiped on a server reset or a new account, because local
            // data would belong to a different save.
            if (removeLocalSave || result.NewlyCreated)
            {
                RemoteDataStorage.DeleteLocalSave();
                PlayerPrefsID.DeleteLocalData();
                Log.Warning("Delete local save - Newly created account.");
            }
        }
        catch (Exception e)
        {
            Log.Error(e.ToString());
            callback(true, result);
            return;
        }

        // The first phase succeeded here, so user data is loaded from the login result.
        try
        {
            // 로컬 데이터 동기화
            GameApp.LoadUserData(result);

            // The avatar is updated only when the external platform supplies a picture URL.
            if (!string.IsNullOrEmpty(platform.User.PictureUrl))
            {
                UpdateAvatarUrlRequest request = new UpdateAvatarUrlRequest { ImageUrl = platform.User.PictureUrl, };
                PlayFabClientAPI.UpdateAvatarUrl(request,
                    (EmptyResult res) =>
                    {
                        Log.Trace("UpdateAvatarUrl, Succeeded");
                    },
                    (PlayFabError err) =>
                    {
                        Log.Error(err.ErrorMessage);
                    });
            }

            callback(false, result);
        }
        catch (JsonSerializationException e)
        {
            // JSON serialization errors are logged as type-1 and every other exception as type-2.
            // Both report an error with the result attached.
            Log.Error("{0}, PlayerData deserialize error! type-1\n{1}", platform.PlatformName, e.ToString());
            callback(true, result);
        }
        catch (Exception e)
        {
            Log.Error("{0}, PlayerData deserialize error! type-2\n{1}", platform.PlatformName, e.ToString());
            callback(true, result);
        }
        finally
        {
            // Runs on success and on both failures, so the local save is removed whenever this
            // phase is reached.
            RemoteDataStorage.DeleteLocalSave();
        }
    }

    #endregion
}
