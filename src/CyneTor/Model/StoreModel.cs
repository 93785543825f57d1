/*
 * Keeps the loaded stores indexed both by id and by store type, along with the current store and
 * item selection, which the derived properties resolve on each read.
 */
using System.Collections.Generic;
using CyneTor.Type;
using CyneTor.Enum;

namespace CyneTor.Model
{
    public class StoreModel : Valmetec.Model.AbstractStateModel
    {
        public StoreModel() : base()
        {
        }

        public Dictionary<uint, Store> storeIdToStore = new Dictionary<uint, Store>();
        public Dictionary<StoreTypeEnum, Store> storeTypeEnumToStore = new Dictionary<StoreTypeEnum, Store>();

        public int selectedItemIndex;
        public uint selectedStoreId;

        public Store gatchaStore{
            get{
                // Throws KeyNotFoundException when no GATCHA store was registered; bundleStore
                // behaves the same way for BUNDLE.
                return storeTypeEnumToStore[StoreTypeEnum.GATCHA];
            }
        }
        
		public Store bundleStore{
			get{
				return storeTypeEnumToStore[StoreTypeEnum.BUNDLE];
			}
		}
			
		public Store selectedStore{
			get{
				return storeIdToStore[selectedStoreId];
			}
		}

		public uint selectedItemID{
			get {
				// Resolves selectedStoreId to a store, then indexes its itemIds with
				// selectedItemIndex, so both must be valid together; for example, index 2 needs at
				// least three item ids.
				return selectedStore.itemIds[selectedItemIndex];
			}
		}
    }
}
