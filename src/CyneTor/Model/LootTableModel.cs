/*
 * Holds loot tables by id and lists of LootReward entries keyed by chapter id and by mission id,
 * with mission rewards split into regular and first rewards.
 */
using CyneTor.Type;
using System.Collections.Generic;
using Valmetec.Model;

namespace CyneTor.Model
{
    public class LootTableModel : AbstractStateModel
    {
        /// <summary>
        /// Unlike the three reward maps, this field starts null and must be assigned before use.
        /// </summary>
        public Dictionary<uint, LootTable> lootTableIdToLootTable;
        public DictionaryOfList<uint, LootReward> chapterIdToLootRewards = new DictionaryOfList<uint, LootReward>();
        public DictionaryOfList<uint, LootReward> missionIdToLootRewards = new DictionaryOfList<uint, LootReward>();
        public DictionaryOfList<uint, LootReward> missionIdToFirstRewards = new DictionaryOfList<uint, LootReward>();
    }
}
