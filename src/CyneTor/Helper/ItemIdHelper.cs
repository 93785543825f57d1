/*
 * Fixed numeric ids for items and item types, with lookups between them and a check for items that
 * refill over time. Code compares ids against these values directly, so they must equal the ids
 * used by the data.
 */
using CyneTor.Enum;
using System.Collections.Generic;

namespace CyneTor.Helper
{
    public static class ItemIdHelper
    {
        public static readonly uint PLAYER_EXPERIENCE_ID = 2409588177;
        public static readonly uint SOFT_CURRENCY_ID = 2525254800;
        public static readonly uint HARD_CURRENCY_ID = 3181971283;
        public static readonly uint PVP_CURRENCY_ID = 2763142674;
        public static readonly uint GUILD_CURRENCY_ID = 3958612181;
        public static readonly uint ENERGY_ID = 775435253;
        public static readonly uint BLUE_KEY_ID = 3848593488;
        public static readonly uint RED_KEY_ID = 4157689790;
        public static readonly uint SIMULATE_CURRENCY_ID = 470700407;

        /// <summary>
        /// Listed in level order. TRAINING_MATERIAL_IDS_TO_LEVEL maps each id to its index here, so
        /// the two must be edited together.
        /// </summary>
        public static readonly uint[] TRAINING_MATERIAL_IDS = new uint[] { 1015913499, 396414936, 247201433, 1106929758, 1491163423, 1942751964 };
        public static readonly Dictionary<uint, int> TRAINING_MATERIAL_IDS_TO_LEVEL = new Dictionary<uint, int>() {
            { 1015913499, 0 },
            { 396414936, 1 },
            { 247201433, 2 },
            { 1106929758, 3 },
            { 1491163423, 4 },
            { 1942751964, 5 }
        };

        /// <summary>
        /// Holds the same three items that ItemHelper.GetFullRefillTime gives a regen time. Any
        /// other item added here gets 0 from that method.
        /// </summary>
        private static readonly HashSet<uint> _refillableItemIds = new HashSet<uint>()
        {
            ItemIdHelper.ENERGY_ID, ItemIdHelper.BLUE_KEY_ID, ItemIdHelper.RED_KEY_ID
        };

        public static bool IsItemRefillable(uint itemId)
        {
            return _refillableItemIds.Contains(itemId);
        }

        /// <summary>
        /// Keys are item-type ids, not item ids, and each maps to one ItemTypeEnum value.
        /// </summary>
        public static readonly Dictionary<uint, ItemTypeEnum> itemTypeIdToItemTypeEnum = new Dictionary<uint, ItemTypeEnum>()
        {
            { 2053674701, ItemTypeEnum.PVP_CURRENCY },
            { 1363526926, ItemTypeEnum.SOFT_CURRENCY },
            { 1214182479, ItemTypeEnum.HARD_CURRENCY },
            { 119497352, ItemTypeEnum.SIMULATE_CURRENCY },
            { 503600073, ItemTypeEnum.GUILD_CURRENCY },
            { 891879434, ItemTypeEnum.TRAINING_MATERIAL },
            { 741486923, ItemTypeEnum.ENERGY },
            { 2880056708, ItemTypeEnum.GUILD_CHALLENGE_TOKEN },
            { 2997951685, ItemTypeEnum.PLAYER_EXPERIENCE },
            { 3687825641, ItemTypeEnum.SOLDIER_TOKEN },
            { 3268735400, ItemTypeEnum.MOD_PART },
            { 3925451371, ItemTypeEnum.GATCHA },
            { 4041380650, ItemTypeEnum.BONUS },
            { 3215132141, ItemTypeEnum.MOD },
            { 2797089964, ItemTypeEnum.WEAPON }
        };

        /// <summary>
        /// Covers only eight types. The indexer throws KeyNotFoundException for others such as
        /// WEAPON or MOD, so TryGetValue is needed where the type can vary. Training material maps
        /// to the level 0 id, the first of TRAINING_MATERIAL_IDS.
        /// </summary>
        public static readonly Dictionary<ItemTypeEnum, uint> itemTypeToItemId = new Dictionary<ItemTypeEnum, uint>()
        {
            { ItemTypeEnum.PVP_CURRENCY, PVP_CURRENCY_ID },
            { ItemTypeEnum.SOFT_CURRENCY, SOFT_CURRENCY_ID },
            { ItemTypeEnum.HARD_CURRENCY, HARD_CURRENCY_ID },
            { ItemTypeEnum.SIMULATE_CURRENCY, SIMULATE_CURRENCY_ID },
            { ItemTypeEnum.GUILD_CURRENCY, GUILD_CURRENCY_ID },
            { ItemTypeEnum.TRAINING_MATERIAL, 1015913499 },
            { ItemTypeEnum.ENERGY, ENERGY_ID },
            { ItemTypeEnum.PLAYER_EXPERIENCE, PLAYER_EXPERIENCE_ID }
        };
    }
}
