/*
 * Builds per-level cap lists for two item ids, PVE energy and PVP currency, from the player energy
 * table.
 */
using System.Collections.Generic;

using Json.Parser;
using CyneTor.Helper;

namespace CyneTor.Parser {
	public static class PlayerItemCapParser {

		public static readonly string LEVEL                  = "Level";
		public static readonly string PVE_ENERGY             = "PVE_Energy";
		public static readonly string PVP_ENERGY             = "PVP_Energy";
		public static readonly string PLAYER_ENERGY_DEFINE   = "Player_Energy_Define";

		public static void Parse(string text, Dictionary<uint, List<int>> itemTypeToPlayerLevelCap) {
			JSON jsonObject = JSON.CreateFromText(text);
			Parse(jsonObject.ToJSONList(PLAYER_ENERGY_DEFINE), itemTypeToPlayerLevelCap);
		}

		public static void Parse(List<JSON> playerEnergyDefineJSON, Dictionary<uint, List<int>> itemIdToPlayerLevelCap) {
			// Each call replaces both lists. Index 0 holds a 0 placeholder, so row k of the table
			// lands at index k + 1; for example, the first row's PVE_Energy is read back at index
			// 1.
			itemIdToPlayerLevelCap[ItemIdHelper.ENERGY_ID] = new List<int> { 0 };
			itemIdToPlayerLevelCap[ItemIdHelper.PVP_CURRENCY_ID] = new List<int> { 0 };

			// Set the Energys caps
			for (int i = 0; i < playerEnergyDefineJSON.Count; i++) {
				itemIdToPlayerLevelCap[ItemIdHelper.ENERGY_ID].Add(playerEnergyDefineJSON[i].ToInt(PVE_ENERGY));
				itemIdToPlayerLevelCap[ItemIdHelper.PVP_CURRENCY_ID].Add(playerEnergyDefineJSON[i].ToInt(PVP_ENERGY));
			}
		}
	}
}
