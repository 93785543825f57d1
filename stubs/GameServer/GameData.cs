// Stand-in for the game server's rule tables: the client's own data files (the gamedata_assets bundle of the
// data folder: the variable CYNETOR_DATA, else the first 010_Assets/Resources above the working directory or
// this assembly) read as they ship, and the player's items kept in the player's itemIdToQuantity.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private const string LOOT_TABLE_INFO = "JSON/Data/Loot_Table_Info";
        private const string PVE_CONVERTER = "JSON/Data/PvE_Converter";
        private const string PLAYER_ECO_INFO = "JSON/Data/Player_Eco_Info";
        private const string SOLDIER_ECO_INFO = "JSON/Data/Soldier_Eco_Info";
        private const string ACHIEVEMENT_INFO = "JSON/Data/Achievement_Info";
        private const string ITEM_INFO = "JSON/Data/Item_Info";
        private const string COMMON_CONSTANT = "JSON/Data/Common_Constant";
        private const string SOLDIERS_CONFIG = "JSON/Config/SoldiersConfig";

        private const uint XP = 2409588177;
        private const uint SOFT = 2525254800;
        private const uint HARD = 3181971283;
        private const uint ENERGY = 775435253;
        private const uint SIMULATE = 470700407;

        private readonly Dictionary<string, JObject> _gameData = new Dictionary<string, JObject>();
        private readonly Random _random = new Random();

        private static string GameDataFolder()
        {
            string configured = Environment.GetEnvironmentVariable("CYNETOR_DATA");
            if (!string.IsNullOrEmpty(configured)) return configured;
            foreach (string from in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "010_Assets", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            }
            return Path.Combine("010_Assets", "Resources");
        }

        /// <summary>A data file of the client's gamedata_assets bundle, by its path without extension.</summary>
        private JObject GameData(string path)
        {
            JObject data;
            if (!_gameData.TryGetValue(path, out data))
            {
                data = JObject.Parse(File.ReadAllText(Path.Combine(GameDataFolder(), "gamedata_assets", path + ".json")));
                _gameData[path] = data;
            }
            return data;
        }

        /// <summary>The rows of a table of a data file whose column holds the id; the first one, or null.</summary>
        private JObject Row(string path, string table, string column, uint id)
        {
            List<JObject> rows = Rows(path, table, column, id);
            return rows.Count > 0 ? rows[0] : null;
        }

        private List<JObject> Rows(string path, string table, string column, uint id)
        {
            List<JObject> rows = new List<JObject>();
            foreach (JObject row in (JArray)GameData(path)[table])
            {
                if (row[column] != null && (uint)row[column] == id) rows.Add(row);
            }
            return rows;
        }

        private float Constant(uint id)
        {
            return (float)Row(COMMON_CONSTANT, "Constant_Define", "Variable_CRC", id)["Value"];
        }

        /// <summary>A part of the player's state, made empty when the player has none.</summary>
        private static JObject State(JObject player, string name)
        {
            if (!(player[name] is JObject state))
            {
                state = new JObject();
                player[name] = state;
            }
            return state;
        }

        private static int Quantity(JObject player, uint itemId)
        {
            return (int?)State(player, "itemIdToQuantity")[itemId.ToString()] ?? 0;
        }

        private static void AddItem(JObject player, uint itemId, int amount)
        {
            if (itemId != XP && amount != 0) State(player, "itemIdToQuantity")[itemId.ToString()] = Quantity(player, itemId) + amount;
        }

        /// <summary>Debits both prices if the player can afford them together.</summary>
        private static bool Pay(JObject player, uint itemId, int amount, uint otherItemId = 0, int otherAmount = 0)
        {
            int together = itemId == otherItemId ? amount + otherAmount : amount;
            if (amount < 0 || otherAmount < 0 || Quantity(player, itemId) < together || Quantity(player, otherItemId) < otherAmount) return false;
            AddItem(player, itemId, -amount);
            AddItem(player, otherItemId, -otherAmount);
            return true;
        }
    }
}
