// Stand-in for the game's PlayFab title settings: the contents of stubs/PlayFab/TitleData.json (title data,
// starting balance, other players on the leaderboards, welcome mails and the purchase catalog), as the
// in-process server loads it, and the rows of the game's own tables (src/Resources/Data) that the
// CloudScript functions read.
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

        private readonly Dictionary<string, Dictionary<string, TableRow>> m_tables = new Dictionary<string, Dictionary<string, TableRow>>();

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
            public int OreScore;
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

        /// <summary>Row key → row of one of the game's tables, read as the game reads it (Resources "Data/&lt;table&gt;").</summary>
        public Dictionary<string, TableRow> Rows(string table)
        {
            Dictionary<string, TableRow> rows;
            if (!m_tables.TryGetValue(table, out rows))
            {
                var asset = UnityEngine.Resources.Load<UnityEngine.TextAsset>("Data/" + table);
                rows = asset == null ? new Dictionary<string, TableRow>() : JsonConvert.DeserializeObject<Dictionary<string, TableRow>>(asset.text);
                m_tables[table] = rows;
            }
            return rows;
        }

        public TableRow Row(string table, object key)
        {
            TableRow row;
            return Rows(table).TryGetValue(key.ToString(), out row) ? row : null;
        }
    }
}
