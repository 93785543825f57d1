/*
 * Serializable price pairing an item id with an amount, both exposed as properties marked
 * SyncProperty. The parameterless constructor gives item id 0 and amount 0. The third constructor
 * resolves the item id from an item type through ItemIdHelper.itemTypeToItemId, so that table must
 * hold an entry for the type passed.
 */
using UnityEngine;
using Valmetec.Network;
using CyneTor.Model;
using CyneTor.Enum;
using CyneTor.Helper;

namespace CyneTor.Type 
{
    [System.Serializable]
    public class Price
    {
        private uint _itemId;
        [SyncProperty]
        public uint itemId
        {
            get
            {
                return _itemId;
            }
            set
            {
                _itemId = value;
            }
        }

        private int _amount;
        [SyncProperty]
        public int amount
        {
            get
            {
                return _amount;
            }
            set
            {
                _amount = value;
            }
        }

        public Price()
        {
            itemId = 0;
            amount = 0;
        }

        public Price(uint id, int amount)
        {
            itemId = id;
            this.amount = amount;
        }

        public Price(ItemTypeEnum type, int amount)
        {
            itemId = ItemIdHelper.itemTypeToItemId[type];
            this.amount = amount;
        }
    }
}
