/*
 * Data holder for a store: an id, a store type and five lists, all created empty, with no logic
 * linking one list to another.
 */
using CyneTor.Enum;
using System.Collections.Generic;

namespace CyneTor.Type
{
    public class Store
    {
        public uint id;
        public StoreTypeEnum storeTypeEnum;

        public List<uint> itemIds = new List<uint>();
        public List<int> quantities = new List<int>();
        public List<ItemTypeEnum> currencies = new List<ItemTypeEnum>();
        public List<int> stock = new List<int>();
        public List<int> prices = new List<int>();
    }
}
