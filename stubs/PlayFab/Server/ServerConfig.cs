// Stand-in for the game's PlayFab title settings: the contents of stubs/PlayFab/TitleData.json (title data,
// starting balance, other players on the leaderboards, welcome mails, the purchase catalog and the tables
// the CloudScript functions read), as the in-process server loads it.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#pragma warning disable 0649 // filled by the JSON reader

namespace PlayFab.Internal
{
    internal class ServerConfig
    {
        /// <summary>Title data; a JSON object or array value is handed out as its JSON text.</summary>
        public Dictionary<string, JToken> TitleData = new Dictionary<string, JToken>();
        public Dictionary<string, int> StartingCurrency = new Dictionary<string, int>();
        public List<OtherPlayer> Players = new List<OtherPlayer>();
        public List<MailTemplate> Mails = new List<MailTemplate>();
        /// <summary>Google Play product id → virtual currency granted by a validated receipt.</summary>
        public Dictionary<string, Dictionary<string, int>> Catalog = new Dictionary<string, Dictionary<string, int>>();
        public string EventMapVersion;
        /// <summary>Table name → row key → row: the rows of the game's tables the CloudScript functions need.</summary>
        public Dictionary<string, Dictionary<string, TableRow>> InternalData = new Dictionary<string, Dictionary<string, TableRow>>();

        public class OtherPlayer
        {
            public string PlayFabId;
            public string DisplayName;
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        }

        public class MailTemplate
        {
            public string Id;
            public int ItemId;
            public int ItemCount;
            /// <summary>Lifetime from the account's creation; a negative value makes the mail arrive expired.</summary>
            public double ExpiresInHours;
            public Dictionary<string, string> Title;
            public Dictionary<string, string> Message;
            public string OpenAction;
        }

        public class TableRow
        {
            public int Cookie;
            public int RewardTID;
            public int RewardCount;
            public int MaxCount;
            public int Score;
            public int BuyLimit;
        }

        public static ServerConfig Load(string path)
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<ServerConfig>(File.ReadAllText(path)) : new ServerConfig();
        }

        public Dictionary<string, string> TitleDataStrings()
        {
            var data = new Dictionary<string, string>();
            foreach (var pair in TitleData)
                data[pair.Key] = pair.Value.Type == JTokenType.String ? (string)pair.Value : pair.Value.ToString(Formatting.None);
            return data;
        }

        public TableRow Row(string table, object key)
        {
            Dictionary<string, TableRow> rows;
            TableRow row;
            if (InternalData.TryGetValue(table, out rows) && rows.TryGetValue(key.ToString(), out row))
                return row;
            return null;
        }
    }
}
