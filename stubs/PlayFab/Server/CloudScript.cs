// Stand-in for the game's CloudScript (the server functions it runs through ExecuteCloudScript): one C#
// handler per function name the game calls, computing its result from the parameters and the account state.
// A refusal is a result with an "Error" text, which the game's PlayFabService treats as a failure; an unknown
// name gives CloudScriptNotFound. Where the game's code implies a rule it is followed (noted at each handler);
// where it is silent the rule is kept simple and says so.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using PlayFab.Json;

namespace PlayFab.Internal
{
    internal static class CloudScript
    {
        private const int kCookieTID = 2000;                  // TID 2000 = the CK virtual currency (DataModel notes, PlayerServerData)
        private const int kNickNameChangePrice = 700;         // DlgChangeNick: a paid change needs 700 cookies, the first is free
        private const int kFreeGoldAdCoolDownSeconds = 300;   // ShopHelper.kVideoAdRestoreSeconds
        private const int kMaxUfoCookies = 5;                 // DlgAdvertisement draws at most 5 cookies for a UFO video
        private const int kFreeEventEntries = 3;              // DlgEnterEventMap: 3 free entries, then EventMapPlayInfo.kEnterPrices
        private static readonly int[] kEnterPrices = { 0, 0, 0, 10, 20, 40, 70, 100, int.MaxValue };
        private const int kEventMapResetHour = 15;            // DlgEnterEventMap: the entry count resets at 15:00 UTC
        private const int kDailyBonusFirstTID = 5100001;      // DlgDailyBonus: day n shows DailyBonusData 5100001 + n - 1
        // RankingItem.CoinType is (int)RankingCoinType: Gold = 0, Silver = 1, Bronze = 2; a coin adds the OreScore of
        // its RankingCoinData row (TypeID.MakeRankingCoinTID: 4100001 + CoinType) to "Ranking".
        private static readonly string[] kCoinStatistics = { "GoldCoin", "SilverCoin", "BronzeCoin" };
        private const int kRankingCoinFirstTID = 4100001;     // TypeID.MakeRankingCoinTID
        // Silent in the code, kept simple:
        private const int kPlayTimeGiftMinutes = 30;          // time between play-time gifts
        private const int kRankItemIdsPerBatch = 10;          // ranking coin ids issued per UpdateRankingInfoV2

        private static readonly Dictionary<string, Func<AccountState, JObject, JObject>> s_functions =
            new Dictionary<string, Func<AccountState, JObject, JObject>>
        {
            { "UpdateRelicReward", UpdateRelicReward },
            { "AddEventQuestValue", AddEventQuestValue },
            { "SetEventQuestRewarded", SetEventQuestRewarded },
            { "ChangeNickName", ChangeNickName },
            { "ExchangeNasPoint", ExchangeNasPoint },
            { "UFOAdCompleteV2", UFOAdCompleteV2 },
            { "BuyItem", BuyItem },
            { "QueryDailyBonusV2", (a, p) => DailyBonus(a, false) },
            { "RequestDailyBonusV2", (a, p) => DailyBonus(a, true) },
            { "UpdateStatistics", UpdateStatistics },
            { "UpdateRankingInfoV2", UpdateRankingInfoV2 },
            { "GetPlayerMails", GetPlayerMails },
            { "OpenPlayerMail", OpenPlayerMail },
            { "DeleteExpiredPlayerMail", DeleteExpiredPlayerMail },
            { "AcceptHelperMission", AcceptHelperMission },
            { "CompleteHelperMission", CompleteHelperMission },
            { "EnterEventMapFree", (a, p) => EnterEventMap(a, false) },
            { "EnterEventMapCash", (a, p) => EnterEventMap(a, true) },
            { "AddEventMapPoint", AddEventMapPoint },
            { "ExchangeEventStageReward", ExchangeEventStageReward },
            { "GetPlayTimeGiftInfo", GetPlayTimeGiftInfo },
            { "UpdatePlayTimeGift", UpdatePlayTimeGift },
            { "UpdateAdReward", UpdateAdReward },
            { "WelcomeBack", WelcomeBack },
            { "GetFirebaseAuthToken", GetFirebaseAuthToken },
        };

        public static ExecuteCloudScriptResult Execute(AccountState account, ExecuteCloudScriptRequest request)
        {
            var result = new ExecuteCloudScriptResult();
            Func<AccountState, JObject, JObject> function;
            if (request.FunctionName == null || !s_functions.TryGetValue(request.FunctionName, out function))
            {
                result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + request.FunctionName + " was found to execute" };
                return result;
            }

            var parameter = request.FunctionParameter == null ? null : JToken.FromObject(request.FunctionParameter) as JObject;
            try
            {
                var output = function(account, parameter ?? new JObject());
                result.FunctionResult = PlayFabSimpleJson.DeserializeObject(output.ToString(Formatting.None));
            }
            catch (Exception e)
            {
                result.Error = new ScriptExecutionError { Error = "JavascriptException", Message = e.Message };
            }
            if (request.GeneratePlayStreamEvent == true)
                PlayFabServer.AddEvent(account, "player_executed_cloudscript", new { FunctionName = request.FunctionName });
            return result;
        }

        // ---- helpers ----

        private static DateTime Now { get { return PlayFabServer.Now; } }

        private static JObject Refuse(string error)
        {
            return new JObject { ["Error"] = error };
        }

        private static JToken Arg(JObject p, string name)
        {
            return p.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        private static int Int(JObject p, string name)
        {
            int value;
            var token = Arg(p, name);
            return token != null && int.TryParse(token.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private static string Str(JObject p, string name)
        {
            var token = Arg(p, name);
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        private static string Iso(DateTime time)
        {
            return time.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);
        }

        private static DateTime ParseTime(JToken token)
        {
            DateTime time;
            return DateTime.TryParse((string)token, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time)
                ? time : DateTime.MinValue;
        }

        /// <summary>Parses stored JSON keeping date texts as they are.</summary>
        private static JObject Parse(string json)
        {
            return JsonConvert.DeserializeObject<JObject>(json, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        private static ServerConfig.TableRow Row(string table, object key)
        {
            return PlayFabServer.Config.Row(table, key);
        }

        private static JObject Balance(AccountState account, int change)
        {
            return new JObject { ["BalanceChange"] = change, ["Balance"] = account.CK };
        }

        /// <summary>The AdCompleteReward fields: medal and score totals; no extra medals are given for a video (the code is silent).</summary>
        private static JObject AdReward(AccountState account)
        {
            return new JObject
            {
                ["Gold"] = account.Stat("GoldCoin"), ["Silver"] = account.Stat("SilverCoin"), ["Bronze"] = account.Stat("BronzeCoin"),
                ["AddGold"] = 0, ["AddSilver"] = 0, ["AddBronze"] = 0, ["Score"] = account.Stat("Ranking"),
            };
        }

        // ---- currency ----

        /// <summary>The first reward of a relic: its RelicData.Cookie in CK, once per relic.</summary>
        private static JObject UpdateRelicReward(AccountState account, JObject p)
        {
            var tid = Int(p, "RelicTID");
            var row = Row("RelicData", tid);
            if (row == null)
                return Refuse("UnknownRelic");
            if (account.RewardedRelics.Contains(tid))
                return Refuse("AlreadyRewarded");
            account.RewardedRelics.Add(tid);
            account.CK += row.Cookie;
            return Balance(account, row.Cookie);
        }

        /// <summary>First change free, later ones 700 CK (DlgChangeNick / DlgRankingBoard).</summary>
        private static JObject ChangeNickName(AccountState account, JObject p)
        {
            var price = account.NickNameChanges == 0 ? 0 : kNickNameChangePrice;
            if (account.CK < price)
                return Refuse("NotEnoughCash");
            account.CK -= price;
            account.NickNameChanges++;
            return Balance(account, -price);
        }

        /// <summary>One NAS point buys one cookie (DigLandNasHandler sends the count of cookies bought).</summary>
        private static JObject ExchangeNasPoint(AccountState account, JObject p)
        {
            var point = Int(p, "Point");
            if (point <= 0)
                return Refuse("InvalidPoint");
            account.CK += point;
            return Balance(account, point);
        }

        private static JObject UFOAdCompleteV2(AccountState account, JObject p)
        {
            var amount = Int(p, "Amount");
            if (Int(p, "ItemID") != kCookieTID)
                return Refuse("InvalidItem");
            if (amount < 1 || amount > kMaxUfoCookies)
                return Refuse("InvalidAmount");
            account.CK += amount;
            var result = AdReward(account);
            result.Merge(Balance(account, amount));
            return result;
        }

        /// <summary>The price is the one the client sends (a shop item's price or sale price, a skin's or a pet's); the balance must cover it.</summary>
        private static JObject BuyItem(AccountState account, JObject p)
        {
            var price = Int(p, "Price");
            if (price <= 0)
                return Refuse("InvalidPrice");
            if (account.CK < price)
                return Refuse("NotEnoughCash");
            account.CK -= price;
            return Balance(account, -price);
        }

        // ---- daily bonus ----

        /// <summary>
        /// One bonus per UTC day; the day index runs 1..(rows of DailyBonusData) and starts over. A CK reward (TID 2000)
        /// is credited here, others are added by the client. NextTimeDelta is ms to the next UTC midnight.
        /// </summary>
        private static JObject DailyBonus(AccountState account, bool receive)
        {
            var days = PlayFabServer.Config.Rows("DailyBonusData").Count;
            if (days == 0)
                return Refuse("NoDailyBonus");
            var now = Now;
            var next = account.DailyBonusTime == null ? DateTime.MinValue : account.DailyBonusTime.Value.Date.AddDays(1);
            var canReceive = now >= next;
            var index = account.DailyBonusIndex;
            if (canReceive)
            {
                index = account.DailyBonusIndex % days + 1;
                next = now;
            }
            if (canReceive && receive)
            {
                account.DailyBonusIndex = index;
                account.DailyBonusTime = now;
                next = now.Date.AddDays(1);
                var row = Row("DailyBonusData", kDailyBonusFirstTID + index - 1);
                if (row != null && row.RewardTID == kCookieTID)
                    account.CK += row.RewardCount;
            }
            return new JObject { ["Index"] = index, ["CanRecieveBonus"] = canReceive, ["NextTimeDelta"] = Math.Max(0, (next - now).TotalMilliseconds) };
        }

        // ---- statistics and ranking ----

        /// <summary>Adds one to the named statistic (abuse counters, Buy_&lt;TID&gt; purchase counts).</summary>
        private static JObject UpdateStatistics(AccountState account, JObject p)
        {
            var name = Str(p, "IntData");
            if (string.IsNullOrEmpty(name))
                return Refuse("InvalidStatistic");
            account.Statistics[name] = account.Stat(name) + 1;
            return new JObject { ["Value"] = account.Statistics[name] };
        }

        /// <summary>
        /// Counts each reported coin whose id the server issued and that was not counted before into its medal statistic
        /// and the "Ranking" score, then issues a new batch of ids (replacing the old, as the client does).
        /// </summary>
        private static JObject UpdateRankingInfoV2(AccountState account, JObject p)
        {
            var items = Arg(p, "Items") as JArray ?? new JArray();
            foreach (var item in items.OfType<JObject>())
            {
                var type = Int(item, "CoinType");
                if (type < 0 || type >= kCoinStatistics.Length || !account.RankItemIds.Remove(Int(item, "Id")))
                    continue;
                account.Statistics[kCoinStatistics[type]] = account.Stat(kCoinStatistics[type]) + 1;
                var row = Row("RankingCoinData", kRankingCoinFirstTID + type);
                account.Statistics["Ranking"] = account.Stat("Ranking") + (row == null ? 0 : row.OreScore);
            }

            account.RankItemIds.Clear();
            for (int i = 0; i < kRankItemIdsPerBatch; i++)
                account.RankItemIds.Add(account.NextRankItemId++);

            string versionInfo;
            return new JObject
            {
                ["Gold"] = account.Stat("GoldCoin"), ["Silver"] = account.Stat("SilverCoin"), ["Bronze"] = account.Stat("BronzeCoin"),
                ["Score"] = account.Stat("Ranking"),
                ["ItemIds"] = new JArray(account.RankItemIds),
                ["VersionInfo"] = PlayFabServer.TitleData.TryGetValue("_VersionInfo", out versionInfo) ? JToken.Parse(versionInfo) : null,
            };
        }

        // ---- video ads ----

        /// <summary>
        /// Records a rewarded video per key. DlgAdvertisement sends the key's name, ShopHelper the FreeGold key as its
        /// number (2); only the free-gold video has a cool-down (ShopHelper.kVideoAdRestoreSeconds), others none.
        /// </summary>
        private static JObject UpdateAdReward(AccountState account, JObject p)
        {
            var key = Str(p, "Key");
            if (string.IsNullOrEmpty(key))
                return Refuse("InvalidKey");
            var coolDown = key == "FreeGoldAdRewardTime" || key == "2" ? kFreeGoldAdCoolDownSeconds : 0;
            DateTime last;
            if (account.AdRewardTimes.TryGetValue(key, out last) && Now < last.AddSeconds(coolDown))
                return Refuse("CoolDown");
            account.AdRewardTimes[key] = Now;
            var result = AdReward(account);
            result["ServerTime"] = Iso(Now);
            return result;
        }

        // ---- event quests (UserReadOnlyData "EventQuest": { "<TID>": { value, rewarded } }) ----

        private static JObject ReadQuests(AccountState account)
        {
            string json;
            return account.ReadOnlyData.TryGetValue("EventQuest", out json) ? Parse(json) : new JObject();
        }

        private static JObject AddEventQuestValue(AccountState account, JObject p)
        {
            var tid = Int(p, "TID").ToString();
            if (Row("EventTapData", tid) == null)
                return Refuse("UnknownQuest");
            var quests = ReadQuests(account);
            var quest = quests[tid] as JObject ?? new JObject { ["value"] = 0, ["rewarded"] = false };
            if ((bool)quest["rewarded"])
                return Refuse("AlreadyRewarded");
            quest["value"] = (int)quest["value"] + 1;
            quests[tid] = quest;
            account.ReadOnlyData["EventQuest"] = quests.ToString(Formatting.None);
            return new JObject { ["Value"] = quest["value"], ["Rewarded"] = false };
        }

        /// <summary>Rewards a quest whose value reached EventTapData.MaxCount, once; a CK reward is credited here.</summary>
        private static JObject SetEventQuestRewarded(AccountState account, JObject p)
        {
            var tid = Str(p, "TID") ?? "";
            var row = Row("EventTapData", tid);
            var quests = ReadQuests(account);
            var quest = quests[tid] as JObject;
            if (row == null || quest == null || (int)quest["value"] < row.MaxCount)
                return Refuse("NotCompleted");
            if ((bool)quest["rewarded"])
                return Refuse("AlreadyRewarded");
            quest["rewarded"] = true;
            account.ReadOnlyData["EventQuest"] = quests.ToString(Formatting.None);
            if (row.RewardTID == kCookieTID)
                account.CK += row.RewardCount;
            return new JObject { ["Value"] = quest["value"], ["Rewarded"] = true, ["RewardTID"] = row.RewardTID, ["RewardCount"] = row.RewardCount };
        }

        // ---- mails ----

        /// <summary>MailBoxManager sends the mail id as the Value of an ed&lt;string&gt;.</summary>
        private static MailState FindMail(AccountState account, JObject p)
        {
            var id = Str(p, "Value");
            return account.Mails.FirstOrDefault(m => m.Id == id && !m.Opened);
        }

        private static JObject GetPlayerMails(AccountState account, JObject p)
        {
            var mails = new JArray();
            foreach (var mail in account.Mails.Where(m => !m.Opened))
            {
                mails.Add(new JObject
                {
                    ["Id"] = mail.Id, ["Expired"] = Iso(mail.Expired), ["ItemCount"] = mail.ItemCount, ["ItemId"] = mail.ItemId,
                    ["Message"] = mail.Message == null ? null : JObject.FromObject(mail.Message),
                    ["Title"] = mail.Title == null ? null : JObject.FromObject(mail.Title),
                    ["OpenAction"] = mail.OpenAction,
                });
            }
            return new JObject { ["Mails"] = mails };
        }

        /// <summary>Opens an unexpired mail once; a CK item (TID 2000) is credited here, others are added by the client.</summary>
        private static JObject OpenPlayerMail(AccountState account, JObject p)
        {
            var mail = FindMail(account, p);
            if (mail == null)
                return Refuse("MailNotFound");
            if (mail.Expired < Now)
                return Refuse("MailExpired");
            mail.Opened = true;
            if (mail.ItemId == kCookieTID)
                account.CK += mail.ItemCount;
            return new JObject { ["MailId"] = mail.Id };
        }

        private static JObject DeleteExpiredPlayerMail(AccountState account, JObject p)
        {
            var mail = FindMail(account, p);
            if (mail == null)
                return Refuse("MailNotFound");
            if (mail.Expired >= Now)
                return Refuse("MailNotExpired");
            account.Mails.Remove(mail);
            return new JObject { ["MailId"] = mail.Id };
        }

        // ---- helper missions ----

        /// <summary>Accepting (again) starts the mission now with the type asked for; the duration is the client's table.</summary>
        private static JObject AcceptHelperMission(AccountState account, JObject p)
        {
            var mission = new HelperMissionState { AcceptTime = Now, MissionType = Int(p, "missionType") };
            account.HelperMissions[Int(p, "missionTID").ToString()] = mission;
            return new JObject { ["AcceptTime"] = Iso(mission.AcceptTime), ["MissionType"] = mission.MissionType };
        }

        private static JObject CompleteHelperMission(AccountState account, JObject p)
        {
            var key = Int(p, "missionTID").ToString();
            HelperMissionState mission;
            if (!account.HelperMissions.TryGetValue(key, out mission))
                return Refuse("MissionNotAccepted");
            account.HelperMissions.Remove(key);
            return new JObject { ["AcceptTime"] = Iso(mission.AcceptTime), ["MissionType"] = mission.MissionType };
        }

        // ---- event map (UserReadOnlyData "EventMapPlayInfo", the shape of EventMapPlayInfo) ----

        private static JObject ReadPlayInfo(AccountState account)
        {
            string json;
            if (account.ReadOnlyData.TryGetValue("EventMapPlayInfo", out json))
                return Parse(json);
            return new JObject
            {
                ["RoomId"] = "", ["EnterLast"] = Iso(DateTime.MinValue), ["Reset"] = Iso(DateTime.MinValue),
                ["Point"] = 0, ["Count"] = 0, ["Total"] = 0, ["LimitedRewarded"] = new JArray(),
            };
        }

        private static JObject WritePlayInfo(AccountState account, JObject info)
        {
            account.ReadOnlyData["EventMapPlayInfo"] = info.ToString(Formatting.None);
            return info;
        }

        /// <summary>
        /// Entries made since the count last started (EventMapPlayInfo.GetPlayCount): 0 once 24 h passed since the last
        /// entry or the reset time passed.
        /// </summary>
        private static int PlayCount(JObject info)
        {
            var now = Now;
            if (now >= ParseTime(info["EnterLast"]).AddHours(24) || now >= ParseTime(info["Reset"]))
                return 0;
            return (int)info["Count"];
        }

        /// <summary>
        /// Three free entries, then paid ones at EventMapPlayInfo.kEnterPrices; a count that starts over resets at the
        /// next 15:00 UTC (DlgEnterEventMap). Each entry opens a new room.
        /// </summary>
        private static JObject EnterEventMap(AccountState account, bool cash)
        {
            var info = ReadPlayInfo(account);
            var count = PlayCount(info);
            var price = kEnterPrices[Math.Min(count, kEnterPrices.Length - 1)];
            if (!cash && count >= kFreeEventEntries)
                return Refuse("NoFreeEntry");
            if (cash && count < kFreeEventEntries)
                return Refuse("FreeEntryLeft");
            if (price == int.MaxValue)
                return Refuse("NoMoreEntry");
            if (account.CK < price)
                return Refuse("NotEnoughCash");
            account.CK -= price;
            if (count == 0)
            {
                var reset = Now.Date.AddHours(kEventMapResetHour);
                info["Reset"] = Iso(reset > Now ? reset : reset.AddDays(1));
            }
            info["Count"] = count + 1;
            info["EnterLast"] = Iso(Now);
            info["RoomId"] = Guid.NewGuid().ToString("N");
            return WritePlayInfo(account, info);
        }

        /// <summary>The room's score is added once to the spendable Point and to Total; the room then closes.</summary>
        private static JObject AddEventMapPoint(AccountState account, JObject p)
        {
            var info = ReadPlayInfo(account);
            var roomId = Str(p, "roomId");
            var score = Int(p, "score");
            if (string.IsNullOrEmpty(roomId) || roomId != (string)info["RoomId"])
                return Refuse("InvalidRoom");
            if (score < 0)
                return Refuse("InvalidScore");
            info["Point"] = (int)info["Point"] + score;
            info["Total"] = (int)info["Total"] + score;
            info["RoomId"] = "";
            return WritePlayInfo(account, info);
        }

        /// <summary>Spends EventStageRewardData.Score points for its reward; a row with BuyLimit is taken once. CK is credited here.</summary>
        private static JObject ExchangeEventStageReward(AccountState account, JObject p)
        {
            var tid = Int(p, "_TID");
            var row = Row("EventStageRewardData", tid);
            if (row == null)
                return Refuse("UnknownReward");
            var info = ReadPlayInfo(account);
            var limited = (JArray)info["LimitedRewarded"];
            if (row.BuyLimit > 0 && limited.Any(t => (int)t == tid))
                return Refuse("AlreadyRewarded");
            if ((int)info["Point"] < row.Score)
                return Refuse("NotEnoughPoint");
            info["Point"] = (int)info["Point"] - row.Score;
            if (row.BuyLimit > 0)
                limited.Add(tid);
            if (row.RewardTID == kCookieTID)
                account.CK += row.RewardCount;
            var result = (JObject)WritePlayInfo(account, info).DeepClone();
            result["RewardTID"] = row.RewardTID;
            result["RewardCount"] = row.RewardCount;
            return result;
        }

        // ---- play-time gift ----

        /// <summary>The first query starts the wait; the gift itself is chosen and given by the client.</summary>
        private static JObject GetPlayTimeGiftInfo(AccountState account, JObject p)
        {
            if (account.PlayTimeGiftTarget == null)
                account.PlayTimeGiftTarget = Now.AddMinutes(kPlayTimeGiftMinutes);
            return new JObject { ["TargetTime"] = Iso(account.PlayTimeGiftTarget.Value) };
        }

        private static JObject UpdatePlayTimeGift(AccountState account, JObject p)
        {
            if (account.PlayTimeGiftTarget == null || Now < account.PlayTimeGiftTarget.Value)
                return Refuse("NotYet");
            account.PlayTimeGiftTarget = Now.AddMinutes(kPlayTimeGiftMinutes);
            return new JObject { ["TargetTime"] = Iso(account.PlayTimeGiftTarget.Value) };
        }

        // ---- session ----

        /// <summary>Minutes from the account's last call before this session's login until now.</summary>
        private static JObject WelcomeBack(AccountState account, JObject p)
        {
            return new JObject { ["OfflineMinute"] = (Now - account.PreviousSeen).TotalMinutes };
        }

        /// <summary>A Firebase custom token: an unsigned JWT whose payload carries uid = PlayFabId, iat, exp (one hour)
        /// and claims.displayName.</summary>
        private static JObject GetFirebaseAuthToken(AccountState account, JObject p)
        {
            var issued = new DateTimeOffset(Now).ToUnixTimeSeconds();
            var header = new JObject { ["alg"] = "none", ["typ"] = "JWT" };
            var payload = new JObject
            {
                ["uid"] = account.PlayFabId, ["iat"] = issued, ["exp"] = issued + 3600,
                ["claims"] = new JObject { ["displayName"] = account.DisplayName ?? "" },
            };
            return new JObject { ["Token"] = Base64Url(header) + "." + Base64Url(payload) + "." };
        }

        private static string Base64Url(JObject json)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json.ToString(Formatting.None))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
