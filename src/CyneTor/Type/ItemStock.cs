/*
 * Tracks item quantities by item id, a per-type list of quantities for item types that span
 * several ids, and a signal raised on each change. UpdateAfterSync must run after the quantity
 * dictionary is synced: it fills zero entries for listed ids and stores the type-to-ids map that
 * SetupGraduateItemQuantities walks. AddItem and RemoveItem then adjust the dictionary and, for
 * training materials, the matching graduate list entry before firing the signal.
 */
using Valmetec.Model;
using Valmetec.Network;
using System.Collections.Generic;

using CyneTor.Enum;
using CyneTor.Helper;

using Signal;

namespace CyneTor.Type
{
    [SyncModel(name = "itemstock")]
    public class ItemStock : IModel
    {
        //Server data
        Dictionary<ItemTypeEnum, List<uint>>    _itemTypeToItemIds = null;

        Dictionary<uint, int>                   _itemIdToQuantity = new Dictionary<uint, int>();


        //Client data

        //Graduate item counts
        Dictionary<ItemTypeEnum, List<int>               > _graduateItemTypeToQuantities = new Dictionary<ItemTypeEnum, List<int>>();
        
        //Signals
        Signal<uint, int>                                  _itemQuantitiesChanged = new Signal<uint, int>();

        [SyncProperty]
        public Dictionary<uint, int>       itemIdToQuantity
        {
            get { return _itemIdToQuantity; }
            set { _itemIdToQuantity = value; }
        }

        public Dictionary<ItemTypeEnum, List<int>>      graduateITemTypeToQuantities
        {
            get { return _graduateItemTypeToQuantities; }
        }

        public Signal<uint, int>                        itemQuantitiesChanged
        {
            get { return _itemQuantitiesChanged; }
        }

        /// <summary>
        /// Zero entries make lookups by id succeed for items the synced data left out, which
        /// SetupGraduateItemQuantities needs.
        /// </summary>
        public void UpdateAfterSync(List<uint> itemIds, Dictionary<ItemTypeEnum, List<uint>> itemTypeToItemIds)
        {
            //The history conf doesn't store items with 0 amound, so we need to add them to be able to display the missing items
            for (int i = 0; i < itemIds.Count; ++i)
            {
                if (itemIdToQuantity.ContainsKey(itemIds[i]) == false)
                {
                    itemIdToQuantity[itemIds[i]] = 0;
                }
            }

            _itemTypeToItemIds = itemTypeToItemIds;

            SetupGraduateItemQuantities();
        }

        /// <summary>
        /// Types with a single id are skipped. Each qualifying type gets a new list in its id
        /// order, so calling again replaces earlier lists; every id in the map must have a quantity
        /// entry or the lookup throws.
        /// </summary>
        public void SetupGraduateItemQuantities()
        {
            foreach (KeyValuePair<ItemTypeEnum, List<uint>> itemTypeToItemId in _itemTypeToItemIds)
            {
                if (itemTypeToItemId.Value.Count > 1)
                {
                    _graduateItemTypeToQuantities[itemTypeToItemId.Key] = new List<int>();
                    //We just keep the quantities so it's fine to just count on the client side
                    for (int i = 0; i < itemTypeToItemId.Value.Count; ++i)
                    {
                        _graduateItemTypeToQuantities[itemTypeToItemId.Key].Add(itemIdToQuantity[itemTypeToItemId.Value[i]]);
                    }
                }
            }
        }

        public int                                  GetQuantity(uint itemId)
        {
            return _itemIdToQuantity[itemId];
        }

        public List<int>                            GetGraduateItemQuantities(ItemTypeEnum itemType)
        {
            return _graduateItemTypeToQuantities[itemType];
        }
        
        public void                                 AddItem(uint itemId, int amount)
        {
            UpdateItemAmount(itemId, amount);
        }

        public void                                 RemoveItem(uint itemId, int amount)
        {
            UpdateItemAmount(itemId, -amount);
        }

        /// <summary>
        /// Zero amounts and the player experience id are ignored. The id must already be in the
        /// dictionary, since += reads the entry first.
        /// </summary>
        void                                        UpdateItemAmount(uint itemId, int amount)
        {
            if (amount == 0)
            {
                return;
            }

            if (itemId == ItemIdHelper.PLAYER_EXPERIENCE_ID)
            {
                return;
            }

            _itemIdToQuantity[itemId] += amount;

            // The id's position in TRAINING_MATERIAL_IDS is used as its index in the training
            // material quantity list; ids outside that array only change the dictionary.
            int trainingQuantityId = System.Array.IndexOf(ItemIdHelper.TRAINING_MATERIAL_IDS, itemId);
            if (trainingQuantityId >= 0)
            {
                _graduateItemTypeToQuantities[ItemTypeEnum.TRAINING_MATERIAL][trainingQuantityId] += amount;
            }

            // Listeners receive the signed change, negative for removals, not the new total.
            _itemQuantitiesChanged.Execute(itemId, amount);
        }

        public void Reset()
        {
            
        }

        public void Destroy()
        {}
    }
}
