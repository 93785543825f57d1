/*
 * Keeps objective configs by id and ordered id lists for daily objectives and achievements. It
 * also holds the synced per-objective responses and a total objective count from
 * "player/objectives". The objectiveInfoUpdated signal carries a bool but is not raised in this
 * class.
 */
using Valmetec.Network;
using Valmetec.Model;
using CyneTor.Type;
using System.Collections.Generic;
using Signal;
using CyneTor.Type.Enum;

namespace CyneTor.Model
{
    [SyncModel(name = "player/objectives")]
    public class ObjectiveModel : AbstractStateModel
    {
        /// <summary>
        /// The order of these lists is whatever the code filling them sets; this class does not
        /// sort them.
        /// </summary>
        public List<uint> sortedDailyObjectiveIds = new List<uint>();
        public List<uint> sortedAchievementIds = new List<uint>();
        public Dictionary<uint, AbstractObjectiveConfig> idToObjectiveConfig = new Dictionary<uint, AbstractObjectiveConfig>();
        private Dictionary<uint, ObjectiveResponse> _idToObjectiveResponse = new Dictionary<uint, ObjectiveResponse>();
        [SyncProperty]
        public Dictionary<uint, ObjectiveResponse> idToObjectiveResponse
        {
            get
            {
                return _idToObjectiveResponse;
            }
            set
            {
                _idToObjectiveResponse = value;
            }
        }
        /// <summary>
        /// int.MinValue stands for no total received yet, keeping it distinct from a real count of
        /// 0.
        /// </summary>
        private int _allObjectiveQuantity = int.MinValue;
        [SyncProperty]
        public int allObjectiveQuantity {
            get { return _allObjectiveQuantity; }
            set { _allObjectiveQuantity = value; }
        }


        private Signal<bool> _objectiveInfoUpdated = new Signal<bool>();
        public Signal<bool> objectiveInfoUpdated {
            get { return _objectiveInfoUpdated; }
        }
    }
}
