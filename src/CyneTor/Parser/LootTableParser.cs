/*
 * Builds loot tables from a JSON object in passes. The first creates every table with its overall
 * quantity range. The second attaches each item row to its table, either as a reward or as a
 * nested table. A final pass calls ApplySubTable on every table.
 */
using System.Collections.Generic;

using CyneTor.Type;

namespace CyneTor.Parser {
	public static class LootTableParser {
		public static Dictionary<uint, LootTable> Parse(Json.Parser.JSON lootTableJson) {

			var lootTableDefines = lootTableJson.ToJSONList("Loot_Table_Define");
			var lootTableItems = lootTableJson.ToJSONList("Loot_Table_Item_List");

			var lootTables = new Dictionary<uint, LootTable>();
			for (int i = 0; i < lootTableDefines.Count; i++) {
				var lootTableId = lootTableDefines[i].ToUInt("Table_ID_CRC");
				lootTables[lootTableId] = new LootTable();
				lootTables[lootTableId].id = lootTableId;
				lootTables[lootTableId].minQuantity = lootTableDefines[i].ToInt("Item Min");
				lootTables[lootTableId].maxQuantity = lootTableDefines[i].ToInt("Item Max");
			}

			// The first pass must finish before this loop, because a row may point at any table by
			// CRC. An unknown table or sub-table CRC throws KeyNotFoundException.
			for (var i = 0; i < lootTableItems.Count; i++) {
				var tableID = lootTableItems[i].ToUInt("Table_Key_CRC");
				var lootTable = lootTables[tableID];
				var itemKey = 0u;
				// Only the exact category LOOT_TABLE is treated as a nested table. Any other
				// category becomes a reward whose item id is the row's item CRC.
				if (lootTableItems[i].ToString("Item_Category") == "LOOT_TABLE") {
					itemKey = lootTableItems[i].ToUInt("Item_ID_CRC");
					var itemLootTable = lootTables[itemKey];
					lootTable.subTables.Add(itemLootTable);
				}
				else {
					var reward = new LootReward();
					reward.minQuantity = lootTableItems[i].ToInt("Item_Min");
					reward.maxQuantity = lootTableItems[i].ToInt("Item_Max");
					reward.special = lootTableItems[i].ToString("Special");
					reward.itemId = lootTableItems[i].ToUInt("Item_ID_CRC");
					lootTable.lootRewards.Add(reward);
				}
			}

			foreach (var loot in lootTables.Values) {
				loot.ApplySubTable();
			}

			return lootTables;
		}
	}
}
