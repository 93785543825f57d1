/*
 * Reads the player level table into two parallel lists: the XP_For_Inc value and the loot table
 * CRC of each row.
 */
using System.Collections.Generic;

using Json.Parser;

using CyneTor.Helper;

namespace CyneTor.Parser {
	public static class PlayerLevelDefineParser {

		public static readonly string LEVEL                 = "Level";
		public static readonly string XP_FOR_INC            = "XP_For_Inc";
		public static readonly string LOOT_TABLE            = ConfigHelper.GetCorrectColumnName("Loot_Table");
		public static readonly string PLAYER_LEVEL_DEFINE   = "Player_Level_Define";

		public static void Parse(string text, List<int> playerLevelThreshold, List<uint> playerLevelLootTable) {
			JSON jsonObject = JSON.CreateFromText(text);
			Parse(jsonObject.ToJSONList(PLAYER_LEVEL_DEFINE), playerLevelThreshold, playerLevelLootTable);
		}

		public static void Parse(List<JSON> playerLevelDefineJSON, List<int> playerLevelThreshold, List<uint> playerLevelLootTable) {
			// Both lists get a 0 at index 0, so row k sits at index k + 1 in each. The lists are
			// appended to, not cleared, so they must start empty for the indices to line up.
			playerLevelThreshold.Add(0);
			playerLevelLootTable.Add(0);
			for (int i = 0; i < playerLevelDefineJSON.Count; i++) {
				playerLevelThreshold.Add(playerLevelDefineJSON[i].ToInt(XP_FOR_INC));
				playerLevelLootTable.Add(playerLevelDefineJSON[i].ToUInt(LOOT_TABLE));
			}
		}
	}
}
