/*
 * Carries a soldier's sync data under "player/soldier", identified by soldierReference: the
 * maximum level and, per level number, a TrainingMaterialListingResponse. id has no SyncProperty,
 * so it sits outside the synced fields. Destroy and Reset do nothing.
 */
using CyneTor.Type;
using System.Collections.Generic;
using Valmetec.Network;
using Valmetec.Model;

namespace CyneTor.Model
{
    [SyncModel(name = "player/soldier", identifier = "soldierReference")]
    public class NetworkSoldierResponseModel : IModel
    {
        public string id {
            get;
            set;
        }

        [SyncProperty]
        public uint soldierReference {
            get;
            set;
        }

        [SyncProperty]
        public int maxLevel {
            get;
            set;
        }

        private Dictionary<int, TrainingMaterialListingResponse> _levels = new Dictionary<int, TrainingMaterialListingResponse>();
        [SyncProperty]
        public Dictionary<int, TrainingMaterialListingResponse> levels {
            get {
                return _levels;
            }
            set {
                _levels = value;
            }
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }
    }
}
