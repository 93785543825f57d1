// Stand-in for the game server's loot and player progression: a loot table of Loot_Table_Info drops each of
// its items and of its sub-tables' items (merged by item, as the client lists them) in Item_Min..Item_Max,
// its "First_Drop" items only the first time; the XP dropped raises the player's level by the XP_For_Inc of
// Player_Level_Define (while a next level is defined), each level reached dropping its Loot_Table_CRC.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The items of a loot table and of its sub-tables, one row per item with the quantities added up.</summary>
        private List<JObject> Rewards(uint tableId)
        {
            List<JObject> rewards = new List<JObject>();
            foreach (JObject row in Rows(LOOT_TABLE_INFO, "Loot_Table_Item_List", "Table_Key_CRC", tableId))
            {
                bool subTable = (string)row["Item_Category"] == "LOOT_TABLE";
                foreach (JObject item in subTable ? Rows(LOOT_TABLE_INFO, "Loot_Table_Item_List", "Table_Key_CRC", (uint)row["Item_ID_CRC"]) : new List<JObject> { row })
                {
                    if ((string)item["Item_Category"] == "LOOT_TABLE") continue;
                    JObject reward = rewards.Find(r => (uint)r["Item_ID_CRC"] == (uint)item["Item_ID_CRC"]);
                    if (reward == null)
                    {
                        rewards.Add((JObject)item.DeepClone());
                        continue;
                    }
                    reward["Item_Min"] = (int)reward["Item_Min"] + (int)item["Item_Min"];
                    reward["Item_Max"] = (int)reward["Item_Max"] + (int)item["Item_Max"];
                }
            }
            return rewards;
        }

        private void Roll(uint tableId, bool firstTime, Dictionary<uint, int> loots)
        {
            foreach (JObject reward in Rewards(tableId))
            {
                if ((string)reward["Special"] == "First_Drop" && !firstTime) continue;
                uint itemId = (uint)reward["Item_ID_CRC"];
                int quantity = _random.Next((int)reward["Item_Min"], (int)reward["Item_Max"] + 1);
                int current;
                loots.TryGetValue(itemId, out current);
                if (quantity > 0) loots[itemId] = current + quantity;
            }
        }

        private JObject LevelRow(int level)
        {
            return Row(PLAYER_ECO_INFO, "Player_Level_Define", "Level", (uint)level);
        }

        /// <summary>Gives the loots, then the levels their XP reaches and those levels' loots: the loot activities' answer.</summary>
        private JObject Reward(JObject player, Dictionary<uint, int> loots)
        {
            Dictionary<uint, int> levelLoots = new Dictionary<uint, int>();
            int gained;
            loots.TryGetValue(XP, out gained);
            int level = (int)player["playerLevel"];
            int xp = (int)player["playerXp"] + gained;
            for (JObject row = LevelRow(level); row != null && LevelRow(level + 1) != null && xp >= (int)row["XP_For_Inc"]; row = LevelRow(level))
            {
                xp -= (int)row["XP_For_Inc"];
                level++;
                Roll((uint)LevelRow(level)["Loot_Table_CRC"], true, levelLoots);
            }
            foreach (KeyValuePair<uint, int> loot in loots) AddItem(player, loot.Key, loot.Value);
            foreach (KeyValuePair<uint, int> loot in levelLoots) AddItem(player, loot.Key, loot.Value);
            player["playerLevel"] = level;
            player["playerXp"] = xp;

            JObject answer = Common(player);
            answer["loots"] = JObject.FromObject(loots);
            answer["levelup"] = new JObject { { "level", level }, { "playerXp", xp }, { "loots", JObject.FromObject(levelLoots) } };
            return answer;
        }

        /// <summary>The answer of every activity: the count of objectives completed and not collected.</summary>
        private static JObject Common(JObject player)
        {
            return new JObject { { "completedObjectiveQuantity", player["completedObjectiveQuantity"] ?? 0 } };
        }
    }
}
