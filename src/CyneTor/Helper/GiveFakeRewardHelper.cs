/*
 * Fills a reward tally from a loot table. Fixed rewards are taken in order and each sub-table
 * contributes one random pick. GiveBattleReward empties the tally, fills it through
 * GiveFakeReward, then marks the table as dropped.
 */
using CyneTor.Type;
using System.Collections.Generic;

using Random = UnityEngine.Random;

namespace CyneTor.Helper
{
    public static class GiveFakeRewardHelper
    {
        public static void GiveBattleReward(Dictionary<uint, int> itemRewardedIdToQuantity, Dictionary<uint, bool> lootTableIdToDropState, LootTable lootTable, int loop = 1)
        {
            itemRewardedIdToQuantity.Clear();
            GiveFakeReward(itemRewardedIdToQuantity, lootTable, loop);
            lootTableIdToDropState[lootTable.id] = true;
        }

        /// <summary>
        /// On each loop, the first maxQuantity minus sub-table-count entries of lootRewards each
        /// add their maxQuantity. Then each sub-table adds one entry. Example: maxQuantity 5 with 2
        /// sub-tables gives entries 0 to 2 plus two random picks. A repeated item id sums into one
        /// total, and with loop 2 everything is added twice.
        /// </summary>
        public static void GiveFakeReward(Dictionary<uint, int> itemRewardedIdToQuantity, LootTable lootTable, int loop = 1)
        {
            List<LootReward> lootRewards = lootTable.lootRewards;
            for (int l = 0; l < loop; l++)
            {
                int subTablesCount = lootTable.subTables.Count;
                int rewardCount = lootTable.maxQuantity - subTablesCount;
                for (int i = 0; i < rewardCount; i++)
                {
                    var lootReward = lootRewards[i];
                    if (!itemRewardedIdToQuantity.ContainsKey(lootReward.itemId))
                    {
                        itemRewardedIdToQuantity[lootReward.itemId] = 0;
                    }

                    itemRewardedIdToQuantity[lootReward.itemId] += lootReward.maxQuantity;
                }

                for (int i = 0; i < subTablesCount; i++)
                {
                    var subLootTable = lootTable.subTables[i];
                    // Random.Range with int bounds excludes the upper bound, so every index of the
                    // sub-table list can be chosen.
                    LootReward lootReward = subLootTable.lootRewards[Random.Range(0, subLootTable.lootRewards.Count)];

                    if (!itemRewardedIdToQuantity.ContainsKey(lootReward.itemId))
                    {
                        itemRewardedIdToQuantity[lootReward.itemId] = 0;
                    }

                    itemRewardedIdToQuantity[lootReward.itemId] += lootReward.maxQuantity;
                }
            }
        }
    }
}
