/*
 * Holds item data keyed by id: item configs, weapon family configs, the list of item ids, ids
 * grouped by item type, and a soldier-to-token map. All of these are created empty in the
 * constructor and filled elsewhere. GetWeaponFamily resolves a weapon config to its family through
 * the family map.
 */
using CyneTor.Type;
using System.Collections.Generic;
using Valmetec.Model;
using CyneTor.Helper;
using CyneTor.Enum;

namespace CyneTor.Model
{
    public class ItemsModel : AbstractStateModel
    {
        public Dictionary<uint, ItemConfig> itemIdToItemConfig;
        public Dictionary<uint, WeaponFamilyConfig> weaponFamilyIdToWeaponFamilyConfig;
        public List<uint> itemIds;
        public Dictionary<ItemTypeEnum, List<uint>> itemTypeToItemIds;
        public Dictionary<uint, uint> soldierIdToTokenId;

        /// <summary>
        /// Marked obsolete in favour of ConstantModel, yet still seeded in the constructor with
        /// four fixed quantities keyed by ItemIdHelper ids.
        /// </summary>
        [System.Obsolete("Use ConstantModel")]
        public Dictionary<uint, int> itemIdToQuickBuyQuantity;

        public ItemsModel()
        {
            itemIdToItemConfig = new Dictionary<uint, ItemConfig>();
            weaponFamilyIdToWeaponFamilyConfig = new Dictionary<uint, WeaponFamilyConfig>();
            itemIds = new List<uint>();
            itemTypeToItemIds = new Dictionary<ItemTypeEnum, List<uint>>();
            soldierIdToTokenId = new Dictionary<uint, uint>();
            itemIdToQuickBuyQuantity = new Dictionary<uint, int>()
            {
                { ItemIdHelper.ENERGY_ID, 20 },
                { ItemIdHelper.SIMULATE_CURRENCY_ID, 10 },
                { ItemIdHelper.SOFT_CURRENCY_ID, 1000 },
                { ItemIdHelper.HARD_CURRENCY_ID, 1000 },
            };
        }

        /// <summary>
        /// Uses the indexer, so a familyId with no entry throws KeyNotFoundException rather than
        /// returning null.
        /// </summary>
        public WeaponFamilyConfig GetWeaponFamily(WeaponItemConfig weaponItemConfig)
        {
            return weaponFamilyIdToWeaponFamilyConfig[weaponItemConfig.familyId];
        }
    }
}
