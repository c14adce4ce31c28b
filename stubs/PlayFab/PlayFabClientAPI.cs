// Stand-in for the PlayFab SDK's PlayFabClientAPI: each call the game makes is answered by the in-process
// game server (PlayFab.Internal.ServerApi / CloudScript) and its callback runs on a later frame through
// PlayFabHttp. A call that needs a session fails with NotAuthenticated until a login succeeds.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.Internal;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn()
        {
            return PlayFabServer.CurrentPlayFabId != null;
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/LoginWithAndroidDeviceID", false, a => ServerApi.LoginWithAndroidDeviceID(request), resultCallback, errorCallback);
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/LoginWithCustomID", false, a => ServerApi.LoginWithCustomID(request), resultCallback, errorCallback);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/LoginWithFacebook", false, a => ServerApi.LoginWithFacebook(request), resultCallback, errorCallback);
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/LinkCustomID", true, a => ServerApi.LinkCustomID(a, request), resultCallback, errorCallback);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/LinkFacebookAccount", true, a => ServerApi.LinkFacebookAccount(a, request), resultCallback, errorCallback);
        }

        public static void UnlinkAndroidDeviceID(UnlinkAndroidDeviceIDRequest request, Action<UnlinkAndroidDeviceIDResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/UnlinkAndroidDeviceID", true, a => ServerApi.UnlinkAndroidDeviceID(a, request), resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/UpdateUserData", true, a => ServerApi.UpdateUserData(a, request), resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/GetUserData", true, a => ServerApi.GetUserData(a.UserData, request), resultCallback, errorCallback);
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/GetUserReadOnlyData", true, a => ServerApi.GetUserData(a.ReadOnlyData, request), resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/GetTitleData", true, a => ServerApi.GetTitleData(request), resultCallback, errorCallback);
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/GetPlayerCombinedInfo", true, a => ServerApi.GetPlayerCombinedInfo(a, request), resultCallback, errorCallback);
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/GetPlayerStatistics", true, a => ServerApi.GetPlayerStatistics(a, request), resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/GetLeaderboard", true, a => ServerApi.GetLeaderboard(request), resultCallback, errorCallback);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/GetLeaderboardAroundPlayer", true, a => ServerApi.GetLeaderboardAroundPlayer(a, request), resultCallback, errorCallback);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/ExecuteCloudScript", true, a => CloudScript.Execute(a, request), resultCallback, errorCallback);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/WritePlayerEvent", true, a => ServerApi.WritePlayerEvent(a, request), resultCallback, errorCallback);
        }

        public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/ValidateGooglePlayPurchase", true, a => ServerApi.ValidateGooglePlayPurchase(a, request), resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/UpdateUserTitleDisplayName", true, a => ServerApi.UpdateUserTitleDisplayName(a, request), resultCallback, errorCallback);
        }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/UpdateAvatarUrl", true, a => ServerApi.UpdateAvatarUrl(a, request), resultCallback, errorCallback);
        }

        public static void ReportPlayer(ReportPlayerClientRequest request, Action<ReportPlayerClientResult> resultCallback,
            Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabHttp.Send("/Client/ReportPlayer", true, a => ServerApi.ReportPlayer(a, request), resultCallback, errorCallback);
        }
    }
}
