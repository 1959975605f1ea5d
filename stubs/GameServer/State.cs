// Stand-in of the game's server: its in-memory state, seeded from GameServerData/settings.json,
// player.json and master.json. Rows keep the snake_case keys the client reads (server-api.md §2).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer
{
    public sealed class State
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        State(string dataDir, Dictionary<string, object> settings, Dictionary<string, object> player, Dictionary<string, object> master)
        {
            DataDir = dataDir;
            Settings = settings;
            Player = player;
            Master = master;
        }

        /// <summary>The folder of the seed files.</summary>
        internal string DataDir { get; }
        /// <summary>settings.json: the values get_initial_settings hands out and a few server rules.</summary>
        public Dictionary<string, object> Settings { get; }
        /// <summary>player.json: the one player (user map, credit, favourite character, user_* tables, login bonus).</summary>
        public Dictionary<string, object> Player { get; }
        /// <summary>master.json: master tables by name (characters, cards, items, banners, infos, ...).</summary>
        public Dictionary<string, object> Master { get; }
        /// <summary>The unique_key handed out per client id.</summary>
        public Dictionary<string, string> UniqueKeys { get; } = new Dictionary<string, string>();
        /// <summary>"platform type:global id" → the client id that linked it.</summary>
        public Dictionary<string, string> SocialLinks { get; } = new Dictionary<string, string>();

        /// <summary>The player's "user" map (UserBase keys) sent with every reply.</summary>
        public Dictionary<string, object> User { get { return (Dictionary<string, object>)Player["user"]; } }

        /// <summary>Rows of a master table, e.g. MasterRows("characters").</summary>
        public List<Dictionary<string, object>> MasterRows(string table)
        {
            return Rows(Master, table);
        }

        /// <summary>Rows of a player table, e.g. PlayerRows("user_items").</summary>
        public List<Dictionary<string, object>> PlayerRows(string table)
        {
            return Rows(Player, table);
        }

        internal static List<Dictionary<string, object>> Rows(Dictionary<string, object> source, string table)
        {
            object rows;
            if (!source.TryGetValue(table, out rows) || rows == null)
            {
                return new List<Dictionary<string, object>>();
            }
            return ((List<object>)rows).Cast<Dictionary<string, object>>().ToList();
        }

        internal void AddPlayerRow(string table, Dictionary<string, object> row)
        {
            if (!Player.ContainsKey(table) || Player[table] == null)
            {
                Player[table] = new List<object>();
            }
            ((List<object>)Player[table]).Add(row);
        }

        /// <summary>
        /// The same key every time for a client id (derived from it), remembered once handed out.
        /// </summary>
        internal string UniqueKeyOf(string clientId)
        {
            string key;
            if (!UniqueKeys.TryGetValue(clientId, out key))
            {
                using (var sha = SHA256.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes("stand-in:" + clientId));
                    key = BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
                }
                UniqueKeys[clientId] = key;
            }
            return key;
        }

        internal static string Now()
        {
            return DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        internal static DateTime? Date(object value)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            return DateTime.ParseExact(text, DateFormat, CultureInfo.InvariantCulture);
        }

        internal static int Int(object value)
        {
            return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        internal static State Load(string dataDir)
        {
            return new State(dataDir,
                ReadMap(Path.Combine(dataDir, "settings.json")),
                ReadMaps(dataDir, "player"),
                ReadMaps(dataDir, "master"));
        }

        /// <summary>NAME.json with the tables of each NAME.AREA.json beside it (one file per screen area).</summary>
        internal static Dictionary<string, object> ReadMaps(string dataDir, string name)
        {
            var map = ReadMap(Path.Combine(dataDir, name + ".json"));
            foreach (var file in Directory.GetFiles(dataDir, name + ".*.json").OrderBy(f => f, StringComparer.Ordinal))
            {
                foreach (var table in ReadMap(file))
                {
                    map[table.Key] = table.Value;
                }
            }
            return map;
        }

        internal static Dictionary<string, object> ReadMap(string file)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                return (Dictionary<string, object>)FromJson(doc.RootElement);
            }
        }

        /// <summary>JSON to the reply shapes: maps, List&lt;object&gt;, int (long if too big, double if not whole), string, bool, null.</summary>
        static object FromJson(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var map = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        map[property.Name] = FromJson(property.Value);
                    }
                    return map;
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(FromJson).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    int i;
                    long l;
                    if (element.TryGetInt32(out i)) return i;
                    if (element.TryGetInt64(out l)) return l;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
