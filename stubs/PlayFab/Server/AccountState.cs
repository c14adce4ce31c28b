// Stand-in for the game's PlayFab title (server side): one player account as the in-process server keeps
// it and writes it to <Engine.DataFolder>/playfab-server/<PlayFabId>.json after each call.
using System;
using System.Collections.Generic;

namespace PlayFab.Internal
{
    public class AccountState
    {
        public string PlayFabId;
        public DateTime LastLogin;
        /// <summary>Time of the account's last call.</summary>
        public DateTime LastSeen;
        /// <summary>LastSeen as it was when the current session logged in (WelcomeBack measures from it).</summary>
        public DateTime PreviousSeen;
        public bool Banned;

        // Linked identities
        public List<string> AndroidDeviceIds = new List<string>();
        public string LastAndroidDeviceId;
        public string CustomId;
        public string FacebookToken;

        public string DisplayName;
        public string AvatarUrl;

        public uint DataVersion;
        public Dictionary<string, string> UserData = new Dictionary<string, string>();
        public Dictionary<string, string> ReadOnlyData = new Dictionary<string, string>();
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        /// <summary>Order ids / purchase tokens of validated receipts.</summary>
        public List<string> Receipts = new List<string>();
        /// <summary>"reporterId: comment" for each ReportPlayer naming this account.</summary>
        public List<string> Reports = new List<string>();

        // CloudScript state
        public List<MailState> Mails = new List<MailState>();
        public int NickNameChanges;
        public Dictionary<string, DateTime> AdRewardTimes = new Dictionary<string, DateTime>();
        public int DailyBonusIndex;
        public DateTime? DailyBonusTime;
        public List<int> RewardedRelics = new List<int>();
        public Dictionary<string, HelperMissionState> HelperMissions = new Dictionary<string, HelperMissionState>();
        public DateTime? PlayTimeGiftTarget;
        /// <summary>Ranking coin ids issued by the last UpdateRankingInfoV2 and not yet reported.</summary>
        public List<int> RankItemIds = new List<int>();
        public int NextRankItemId = 1;

        public int CK
        {
            get { int v; return VirtualCurrency.TryGetValue("CK", out v) ? v : 0; }
            set { VirtualCurrency["CK"] = value; }
        }

        public int Stat(string name)
        {
            int v;
            return Statistics.TryGetValue(name, out v) ? v : 0;
        }
    }

    public class MailState
    {
        public string Id;
        public int ItemId;
        public int ItemCount;
        public DateTime Expired;
        public Dictionary<string, string> Title;
        public Dictionary<string, string> Message;
        public string OpenAction;
        public bool Opened;
    }

    public class HelperMissionState
    {
        public DateTime AcceptTime;
        public int MissionType;
    }

    /// <summary>A refusal by the server, handed to the call's error callback.</summary>
    public class PlayFabServerException : Exception
    {
        public PlayFabErrorCode Code;

        public PlayFabServerException(PlayFabErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }
}
