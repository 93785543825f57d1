/*
 * Describes loot data: rewards with quantity ranges, tables that group rewards and sub-tables, and
 * a nested table form. ApplySubTable flattens a table into singleLootRewards with one entry per
 * item id.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class LootReward
    {
        public uint         itemId;
        public int          minQuantity;
        public int          maxQuantity;
        public string       special = string.Empty;

        public static LootReward    Clone(LootReward lootReward)
        {
            return new LootReward()
            {
                itemId      = lootReward.itemId,
                minQuantity = lootReward.minQuantity,
                maxQuantity = lootReward.maxQuantity,
                special     = lootReward.special
            };
        }
    }

    public class LootTable
    {
        public uint                 id;
        
        public int                  minQuantity;
        public int                  maxQuantity;

        public List<LootTable>      subTables = new List<LootTable>();
        public List<LootReward>     lootRewards = new List<LootReward>();
        public List<LootReward>     singleLootRewards = new List<LootReward>();

        /// <summary>
        /// Only direct sub-tables are merged, not their own sub-tables. Calling again adds the same
        /// amounts a second time.
        /// </summary>
        public void ApplySubTable()
        {
            MergeLootRewards(lootRewards);

            foreach (LootTable t in subTables)
            {
                MergeLootRewards(t.lootRewards);
            }
        }

        /// <summary>
        /// Rewards for an id already present sum their ranges; e.g. an own reward of min 1 max 2
        /// plus a sub-table reward of min 3 max 4 for the same id gives min 4 max 6. New ids are
        /// cloned, so the source rewards stay unchanged, and special comes from the first
        /// occurrence.
        /// </summary>
        void MergeLootRewards(List<LootReward> rewards)
        {
            foreach (LootReward reward in rewards)
            {
                LootReward current = singleLootRewards.Find((LootReward r) => { return r.itemId == reward.itemId; });
                if (current != null)
                {
                    current.minQuantity += reward.minQuantity;
                    current.maxQuantity += reward.maxQuantity;
                }
                else
                {
                    current = LootReward.Clone(reward);
                    singleLootRewards.Add(current);
                }
            }
        }
    }

    public class NestedLootTable
    {
        public List<LootReward>     lootRewards;
        public int                  minQuantity;
        public int                  maxQuantity;
        public uint                 lootTableId;
    }
}
