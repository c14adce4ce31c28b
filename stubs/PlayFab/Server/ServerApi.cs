// Stand-in for the game's PlayFab back end: the server side of each client API call the game makes —
// logins and linked identities, user / read-only / title data, virtual currency, statistics and leaderboards,
// display names and avatars, events, receipt validation and player reports — computed from the stored account state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab.Internal
{
    internal static class ServerApi
    {
        private static PlayFabServerException Fail(PlayFabErrorCode code, string message)
        {
            return new PlayFabServerException(code, message);
        }

        // ---- Login and linked identities ----

        public static LoginResult LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request)
        {
            var id = request.AndroidDeviceId;
            if (string.IsNullOrEmpty(id))
                throw Fail(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
            var result = Login(a => a.AndroidDeviceIds.Contains(id), request.CreateAccount == true, a => a.AndroidDeviceIds.Add(id), request.InfoRequestParameters);
            PlayFabServer.CurrentAccount.LastAndroidDeviceId = id;
            return result;
        }

        public static LoginResult LoginWithCustomID(LoginWithCustomIDRequest request)
        {
            var id = request.CustomId;
            if (string.IsNullOrEmpty(id))
                throw Fail(PlayFabErrorCode.InvalidParams, "CustomId is required");
            return Login(a => a.CustomId == id, request.CreateAccount == true, a => a.CustomId = id, request.InfoRequestParameters);
        }

        /// <summary>The access token stands for the Facebook user: the same token finds the same account.</summary>
        public static LoginResult LoginWithFacebook(LoginWithFacebookRequest request)
        {
            var token = request.AccessToken;
            if (string.IsNullOrEmpty(token))
                throw Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook token");
            return Login(a => a.FacebookToken == token, request.CreateAccount == true, a => a.FacebookToken = token, request.InfoRequestParameters);
        }

        private static LoginResult Login(Func<AccountState, bool> match, bool createAccount, Action<AccountState> link, GetPlayerCombinedInfoRequestParams info)
        {
            var account = PlayFabServer.Find(match);
            var created = false;
            if (account == null)
            {
                if (!createAccount)
                    throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                account = PlayFabServer.CreateAccount();
                link(account);
                created = true;
            }
            if (account.Banned)
                throw Fail(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");

            var now = PlayFabServer.Now;
            account.PreviousSeen = account.LastSeen;
            account.LastLogin = now;
            account.LastSeen = now;
            PlayFabServer.StartSession(account);
            return new LoginResult
            {
                PlayFabId = account.PlayFabId,
                NewlyCreated = created,
                InfoResultPayload = info == null ? null : Payload(account, info),
            };
        }

        public static LinkCustomIDResult LinkCustomID(AccountState account, LinkCustomIDRequest request)
        {
            var id = request.CustomId;
            if (string.IsNullOrEmpty(id))
                throw Fail(PlayFabErrorCode.InvalidParams, "CustomId is required");
            var other = PlayFabServer.Find(a => a.CustomId == id);
            if (other != null && other != account)
            {
                if (request.ForceLink != true)
                    throw Fail(PlayFabErrorCode.LinkedIdentifierAlreadyClaimed, "This identifier is already linked to another account");
                other.CustomId = null;
                PlayFabServer.Save(other);
            }
            if (account.CustomId != null && account.CustomId != id)
                throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account is already linked to a custom id");
            account.CustomId = id;
            return new LinkCustomIDResult();
        }

        public static LinkFacebookAccountResult LinkFacebookAccount(AccountState account, LinkFacebookAccountRequest request)
        {
            var token = request.AccessToken;
            if (string.IsNullOrEmpty(token))
                throw Fail(PlayFabErrorCode.InvalidFacebookToken, "Invalid Facebook token");
            var other = PlayFabServer.Find(a => a.FacebookToken == token);
            if (other != null && other != account)
            {
                if (request.ForceLink != true)
                    throw Fail(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This Facebook account is already linked to another account");
                other.FacebookToken = null;
                PlayFabServer.Save(other);
            }
            if (account.FacebookToken != null && account.FacebookToken != token)
                throw Fail(PlayFabErrorCode.AccountAlreadyLinked, "This account is already linked to a Facebook account");
            account.FacebookToken = token;
            return new LinkFacebookAccountResult();
        }

        /// <summary>Without an id in the request, the device id of the last device login is unlinked.</summary>
        public static UnlinkAndroidDeviceIDResult UnlinkAndroidDeviceID(AccountState account, UnlinkAndroidDeviceIDRequest request)
        {
            var id = request.AndroidDeviceId ?? account.LastAndroidDeviceId;
            if (id == null || !account.AndroidDeviceIds.Remove(id))
                throw Fail(PlayFabErrorCode.AccountNotLinked, "No Android device id is linked to this account");
            return new UnlinkAndroidDeviceIDResult();
        }

        // ---- Account data ----

        private static GetPlayerCombinedInfoResultPayload Payload(AccountState account, GetPlayerCombinedInfoRequestParams info)
        {
            return new GetPlayerCombinedInfoResultPayload
            {
                AccountInfo = info.GetUserAccountInfo
                    ? new UserAccountInfo { TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } }
                    : null,
                TitleData = info.GetTitleData ? new Dictionary<string, string>(PlayFabServer.TitleData) : null,
                UserData = info.GetUserData ? Records(account.UserData, null) : null,
                UserReadOnlyData = info.GetUserReadOnlyData ? Records(account.ReadOnlyData, null) : null,
                UserVirtualCurrency = info.GetUserVirtualCurrency ? new Dictionary<string, int>(account.VirtualCurrency) : null,
            };
        }

        private static Dictionary<string, UserDataRecord> Records(Dictionary<string, string> data, List<string> keys)
        {
            return data.Where(p => keys == null || keys.Contains(p.Key)).ToDictionary(p => p.Key, p => new UserDataRecord { Value = p.Value });
        }

        public static GetPlayerCombinedInfoResult GetPlayerCombinedInfo(AccountState account, GetPlayerCombinedInfoRequest request)
        {
            return new GetPlayerCombinedInfoResult
            {
                InfoResultPayload = Payload(account, request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams()),
            };
        }

        /// <summary>A null value in Data removes the key, as KeysToRemove does; every update raises DataVersion.</summary>
        public static UpdateUserDataResult UpdateUserData(AccountState account, UpdateUserDataRequest request)
        {
            if (request.Data != null)
            {
                foreach (var pair in request.Data)
                {
                    if (pair.Value == null)
                        account.UserData.Remove(pair.Key);
                    else
                        account.UserData[pair.Key] = pair.Value;
                }
            }
            if (request.KeysToRemove != null)
            {
                foreach (var key in request.KeysToRemove)
                    account.UserData.Remove(key);
            }
            // Permission only matters to other players reading this data, which the game never does.
            account.DataVersion++;
            return new UpdateUserDataResult { DataVersion = account.DataVersion };
        }

        public static GetUserDataResult GetUserData(Dictionary<string, string> data, GetUserDataRequest request)
        {
            return new GetUserDataResult { Data = Records(data, request.Keys) };
        }

        public static GetTitleDataResult GetTitleData(GetTitleDataRequest request)
        {
            return new GetTitleDataResult
            {
                Data = PlayFabServer.TitleData.Where(p => request.Keys == null || request.Keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value),
            };
        }

        /// <summary>Display names are 3 to 25 characters and unique in the title (case is ignored).</summary>
        public static UpdateUserTitleDisplayNameResult UpdateUserTitleDisplayName(AccountState account, UpdateUserTitleDisplayNameRequest request)
        {
            var name = request.DisplayName;
            if (string.IsNullOrWhiteSpace(name) || name.Length < 3 || name.Length > 25)
                throw Fail(PlayFabErrorCode.InvalidParams, "DisplayName must be between 3 and 25 characters");
            var taken = PlayFabServer.Find(a => a != account && string.Equals(a.DisplayName, name, StringComparison.OrdinalIgnoreCase)) != null
                || PlayFabServer.Config.Players.Any(p => string.Equals(p.DisplayName, name, StringComparison.OrdinalIgnoreCase));
            if (taken)
                throw Fail(PlayFabErrorCode.NameNotAvailable, "Name not available");
            account.DisplayName = name;
            return new UpdateUserTitleDisplayNameResult { DisplayName = name };
        }

        public static EmptyResult UpdateAvatarUrl(AccountState account, UpdateAvatarUrlRequest request)
        {
            account.AvatarUrl = request.ImageUrl;
            return new EmptyResult();
        }

        // ---- Statistics and leaderboards ----

        /// <summary>Statistics the player never set are left out.</summary>
        public static GetPlayerStatisticsResult GetPlayerStatistics(AccountState account, GetPlayerStatisticsRequest request)
        {
            return new GetPlayerStatisticsResult
            {
                Statistics = account.Statistics
                    .Where(p => request.StatisticNames == null || request.StatisticNames.Contains(p.Key))
                    .Select(p => new StatisticValue { StatisticName = p.Key, Value = p.Value })
                    .ToList(),
            };
        }

        /// <summary>Every account and every player of TitleData.json that has the statistic, highest first.</summary>
        private static List<PlayerLeaderboardEntry> Board(string statistic)
        {
            var entries = new List<PlayerLeaderboardEntry>();
            foreach (var account in PlayFabServer.Accounts)
            {
                int value;
                if (account.Statistics.TryGetValue(statistic, out value))
                    entries.Add(new PlayerLeaderboardEntry { PlayFabId = account.PlayFabId, DisplayName = account.DisplayName, StatValue = value });
            }
            foreach (var player in PlayFabServer.Config.Players)
            {
                int value;
                if (player.Statistics.TryGetValue(statistic, out value))
                    entries.Add(new PlayerLeaderboardEntry { PlayFabId = player.PlayFabId, DisplayName = player.DisplayName, StatValue = value });
            }
            entries = entries.OrderByDescending(e => e.StatValue).ThenBy(e => e.PlayFabId, StringComparer.Ordinal).ToList();
            for (int i = 0; i < entries.Count; i++)
                entries[i].Position = i;
            return entries;
        }

        public static GetLeaderboardResult GetLeaderboard(GetLeaderboardRequest request)
        {
            var count = Math.Min(request.MaxResultsCount ?? 10, 100);
            return new GetLeaderboardResult { Leaderboard = Board(request.StatisticName).Skip(request.StartPosition).Take(count).ToList() };
        }

        /// <summary>The player sits in the middle of the window; without the statistic the player is last with 0.</summary>
        public static GetLeaderboardAroundPlayerResult GetLeaderboardAroundPlayer(AccountState account, GetLeaderboardAroundPlayerRequest request)
        {
            var board = Board(request.StatisticName);
            var index = board.FindIndex(e => e.PlayFabId == account.PlayFabId);
            if (index < 0)
            {
                index = board.Count;
                board.Add(new PlayerLeaderboardEntry { PlayFabId = account.PlayFabId, DisplayName = account.DisplayName, StatValue = 0, Position = index });
            }
            var count = Math.Min(request.MaxResultsCount ?? 10, 100);
            var start = Math.Max(0, Math.Min(index - count / 2, board.Count - count));
            return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
        }

        // ---- Events, purchases, reports ----

        public static WriteEventResponse WritePlayerEvent(AccountState account, WriteClientPlayerEventRequest request)
        {
            if (string.IsNullOrEmpty(request.EventName))
                throw Fail(PlayFabErrorCode.InvalidParams, "EventName is required");
            PlayFabServer.AddEvent(account, request.EventName, request.Body);
            return new WriteEventResponse();
        }

        /// <summary>
        /// The receipt must be a Google Play purchase JSON (productId, purchaseToken or orderId, purchaseState 0 when
        /// given) not validated before; the catalog entry of its product (TitleData.json "Catalog") is credited.
        /// The signature cannot be checked without Google's key and is not.
        /// </summary>
        public static ValidateGooglePlayPurchaseResult ValidateGooglePlayPurchase(AccountState account, ValidateGooglePlayPurchaseRequest request)
        {
            JObject receipt;
            try
            {
                receipt = JObject.Parse(request.ReceiptJson ?? "");
            }
            catch (JsonException)
            {
                throw Fail(PlayFabErrorCode.InvalidReceipt, "Receipt is not valid JSON");
            }
            var productId = (string)receipt["productId"];
            var token = (string)receipt["purchaseToken"] ?? (string)receipt["orderId"];
            if (string.IsNullOrEmpty(productId) || string.IsNullOrEmpty(token))
                throw Fail(PlayFabErrorCode.InvalidReceipt, "Receipt has no productId or purchaseToken");
            if (receipt["purchaseState"] != null && (string)receipt["purchaseState"] != "0")
                throw Fail(PlayFabErrorCode.InvalidReceipt, "Receipt is not in the purchased state");
            if (PlayFabServer.Find(a => a.Receipts.Contains(token)) != null)
                throw Fail(PlayFabErrorCode.ReceiptAlreadyUsed, "Receipt already used");

            account.Receipts.Add(token);
            Dictionary<string, int> grant;
            if (PlayFabServer.Config.Catalog.TryGetValue(productId, out grant))
            {
                foreach (var pair in grant)
                {
                    int balance;
                    account.VirtualCurrency.TryGetValue(pair.Key, out balance);
                    account.VirtualCurrency[pair.Key] = balance + pair.Value;
                }
            }
            return new ValidateGooglePlayPurchaseResult();
        }

        public static ReportPlayerClientResult ReportPlayer(AccountState account, ReportPlayerClientRequest request)
        {
            var reportee = PlayFabServer.GetAccount(request.ReporteeId);
            if (reportee == null && !PlayFabServer.Config.Players.Any(p => p.PlayFabId == request.ReporteeId))
                throw Fail(PlayFabErrorCode.AccountNotFound, "Reportee not found");
            if (reportee != null)
            {
                reportee.Reports.Add(account.PlayFabId + ": " + request.Comment);
                PlayFabServer.Save(reportee);
            }
            return new ReportPlayerClientResult();
        }
    }
}
