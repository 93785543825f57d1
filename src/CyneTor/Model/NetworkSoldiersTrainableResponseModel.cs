/*
 * Carries, under "player/soldiers", a map from soldier id to whether that soldier can be trained,
 * with soldierReference as the identifier. Here soldierReference is a string, unlike the uint
 * field of the same name in NetworkSoldierResponseModel. Destroy and Reset are empty.
 */
using System.Collections.Generic;
using Valmetec.Network;
using Valmetec.Model;

namespace CyneTor.Model
{
    [SyncModel(name = "player/soldiers", identifier = "soldierReference")]
    public class NetworkSoldiersTrainableResponseModel : IModel
    {
        [SyncProperty]
        public string soldierReference {
            get;
            set;
        }

        private Dictionary<uint, bool> _idToTrainable = new Dictionary<uint, bool>();
        [SyncProperty]
        public Dictionary<uint, bool> idToTrainable {
            get {
                return _idToTrainable;
            }
            set {
                _idToTrainable = value;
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
