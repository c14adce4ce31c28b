// Stand-in for the game's PlayFab back end: an in-process server that keeps the accounts (one JSON file each
// under <Engine.DataFolder>/playfab-server, written after each call, read on first use), the title settings
// from TitleData.json and the current client session. Its public members are stand-in hooks for the start
// and for tests (reset, the clock, account state and events for assertions, title data).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace PlayFab.Internal
{
    public class PlayerEvent
    {
        public string PlayFabId;
        public string EventName;
        public string Body;
        public DateTime Timestamp;
    }

    public static class PlayFabServer
    {
        // ---- Stand-in hooks ----

        /// <summary>Added to the real clock: lets a test move the server's time forward (cool-downs, days).</summary>
        public static TimeSpan ClockOffset;

        public static DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }

        /// <summary>The title data the server hands out; a test may change it.</summary>
        public static Dictionary<string, string> TitleData { get { EnsureLoaded(); return s_titleData; } }

        /// <summary>PlayStream events written by WritePlayerEvent and by CloudScript calls, oldest first (not saved).</summary>
        public static readonly List<PlayerEvent> Events = new List<PlayerEvent>();

        /// <summary>PlayFabId of the account the client is logged in as, or null.</summary>
        public static string CurrentPlayFabId { get { EnsureLoaded(); return s_sessionId; } }

        public static AccountState CurrentAccount { get { return GetAccount(CurrentPlayFabId); } }

        public static IEnumerable<AccountState> Accounts { get { EnsureLoaded(); return s_accounts.Values; } }

        public static AccountState GetAccount(string playFabId)
        {
            EnsureLoaded();
            AccountState account;
            return playFabId != null && s_accounts.TryGetValue(playFabId, out account) ? account : null;
        }

        /// <summary>Drops everything held in memory (accounts, session, settings, queued callbacks, events); the files stay.</summary>
        public static void Reset()
        {
            s_accounts = null;
            s_folder = null;
            s_sessionId = null;
            s_config = null;
            s_titleData = null;
            ClockOffset = TimeSpan.Zero;
            Events.Clear();
            PlayFabHttp.DropPending();
        }

        // ---- Server ----

        /// <summary>Where the title settings are read from: the copy next to the program.</summary>
        private static readonly string s_titleDataPath = Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json");

        private static Dictionary<string, AccountState> s_accounts;
        private static string s_folder;
        private static string s_sessionId;
        private static ServerConfig s_config;
        private static Dictionary<string, string> s_titleData;

        internal static ServerConfig Config { get { EnsureLoaded(); return s_config; } }

        private static void EnsureLoaded()
        {
            if (s_config == null)
            {
                s_config = ServerConfig.Load(s_titleDataPath);
                s_titleData = s_config.TitleDataStrings();
            }

            // A new data folder is a new run: its accounts are read afresh and nobody is logged in.
            var folder = Path.Combine(UnityEngine.Engine.DataFolder, "playfab-server");
            if (s_accounts != null && folder == s_folder)
                return;
            s_folder = folder;
            s_sessionId = null;
            s_accounts = new Dictionary<string, AccountState>();
            if (Directory.Exists(folder))
            {
                foreach (var file in Directory.GetFiles(folder, "*.json"))
                {
                    var account = JsonConvert.DeserializeObject<AccountState>(File.ReadAllText(file));
                    s_accounts[account.PlayFabId] = account;
                }
            }
        }

        /// <summary>Runs one client call: checks the session, runs the handler, saves the session's account.</summary>
        internal static TResult Handle<TResult>(bool needsLogin, Func<AccountState, TResult> handler)
        {
            EnsureLoaded();
            AccountState account = null;
            if (needsLogin)
            {
                account = CurrentAccount;
                if (account == null)
                    throw new PlayFabServerException(PlayFabErrorCode.NotAuthenticated, "This API method does not allow anonymous callers.");
                if (account.Banned)
                    throw new PlayFabServerException(PlayFabErrorCode.AccountBanned, "The account making this request is currently banned");
                account.LastSeen = Now;
            }

            var result = handler(account);
            if (CurrentAccount != null)
                Save(CurrentAccount);
            return result;
        }

        /// <summary>Writes an account's file.</summary>
        internal static void Save(AccountState account)
        {
            Directory.CreateDirectory(s_folder);
            File.WriteAllText(Path.Combine(s_folder, account.PlayFabId + ".json"), JsonConvert.SerializeObject(account, Formatting.Indented));
        }

        internal static AccountState Find(Func<AccountState, bool> match)
        {
            return s_accounts.Values.FirstOrDefault(match);
        }

        /// <summary>A new account with the starting balance and the welcome mails of TitleData.json.</summary>
        internal static AccountState CreateAccount()
        {
            var now = Now;
            var account = new AccountState
            {
                PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(),
                LastSeen = now,
                VirtualCurrency = new Dictionary<string, int>(s_config.StartingCurrency),
            };
            foreach (var mail in s_config.Mails)
            {
                account.Mails.Add(new MailState
                {
                    Id = mail.Id,
                    ItemId = mail.ItemId,
                    ItemCount = mail.ItemCount,
                    Expired = now.AddHours(mail.ExpiresInHours),
                    Title = mail.Title,
                    Message = mail.Message,
                    OpenAction = mail.OpenAction,
                });
            }
            s_accounts[account.PlayFabId] = account;
            return account;
        }

        internal static void StartSession(AccountState account)
        {
            s_sessionId = account.PlayFabId;
        }

        internal static void AddEvent(AccountState account, string eventName, object body)
        {
            Events.Add(new PlayerEvent { PlayFabId = account.PlayFabId, EventName = eventName, Body = JsonConvert.SerializeObject(body), Timestamp = Now });
        }
    }
}
