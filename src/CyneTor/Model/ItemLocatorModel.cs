/*
 * Holds the result of an item search: lists of FindItemResponse entries grouped by source
 * (missions, events, store, gacha, objectives, achievements), id-keyed maps for four of those
 * sources, and a parameterless itemFound signal for listeners. The class is marked for syncing
 * under "player/item" with reference as the identifier. Only the properties that carry
 * SyncProperty (reference, missions, events, objectives) take part in that sync; store, gacha and
 * achievements are plain properties. Clear empties four of the lists and all four maps, and Reset
 * runs Clear and then disposes the signal.
 */
using CyneTor.Model;
using Valmetec.Model;
using Signal;
using System.Collections.Generic;
using CyneTor.Type;
using Valmetec.Network;

namespace CyneTor.Model
{
    [SyncModel(name="player/item", identifier="reference")]
    public class ItemLocatorModel : AbstractStateModel
    {
        private Signal.Signal _itemFound = new Signal.Signal();
        public Signal.Signal itemFound 
        {
            get {
                return _itemFound;
            }
        }
        
        [SyncProperty]
        public uint reference {
            get;
            set;
        }

        /// <summary>
        /// Plain public field with no SyncProperty, so the sync attribute does not cover it;
        /// nothing in this class writes it.
        /// </summary>
        public uint lastItemIdSearched;

        /// <summary>
        /// Each list setter replaces the backing field, so Clear empties whichever list was
        /// assigned last, not the one created here.
        /// </summary>
        private List<FindItemResponse> _missions = new List<FindItemResponse>();
        [SyncProperty]
        public List<FindItemResponse> missions {
            get { return _missions; } 
            set { _missions = value; }
        }

        private List<FindItemResponse> _events = new List<FindItemResponse>();
        [SyncProperty]
        public List<FindItemResponse> events {
            get { return _events; } 
            set { _events = value; }
        }

        private List<FindItemResponse> _store = new List<FindItemResponse>();
        public List<FindItemResponse> store {
            get { return _store; } 
            set { _store = value; }
        }

        private List<FindItemResponse> _gacha = new List<FindItemResponse>();
        public List<FindItemResponse> gacha {
            get { return _gacha; } 
            set { _gacha = value; }
        }
        
        private List<FindItemResponse> _objectives = new List<FindItemResponse>();
        [SyncProperty]
        public List<FindItemResponse> objectives {
            get { return _objectives; } 
            set { _objectives = value; }
        }

        private List<FindItemResponse> _achievements = new List<FindItemResponse>();
        public List<FindItemResponse> achievements {
            get { return _achievements; } 
            set { _achievements = value; }
        }

        /// <summary>
        /// These maps are keyed by the uint id of the matching source; as public fields without
        /// SyncProperty they sit outside the synced members.
        /// </summary>
        public Dictionary<uint, FindItemResponse> missionIdToFindItemResponse = new Dictionary<uint, FindItemResponse>();
        public Dictionary<uint, FindItemResponse> eventIdToFindItemResponse = new Dictionary<uint, FindItemResponse>();
        public Dictionary<uint, FindItemResponse> storeIdToFindItemResponse = new Dictionary<uint, FindItemResponse>();
        public Dictionary<uint, FindItemResponse> gachaIdToFindItemResponse = new Dictionary<uint, FindItemResponse>();

        /// <summary>
        /// Empties missions, events, store and gacha and the four id maps; objectives and
        /// achievements keep their entries.
        /// </summary>
        public void Clear() {
            _missions.Clear();
            _events.Clear();
            _store.Clear();
            _gacha.Clear();

            missionIdToFindItemResponse.Clear();
            eventIdToFindItemResponse.Clear();
            storeIdToFindItemResponse.Clear();
            gachaIdToFindItemResponse.Clear();
        }

        /// <summary>
        /// The same Signal instance stays in itemFound after Dispose, since nothing here creates a
        /// new one.
        /// </summary>
        public override void Reset ()
        {
            Clear();
            itemFound.Dispose();
        }
    }
}
