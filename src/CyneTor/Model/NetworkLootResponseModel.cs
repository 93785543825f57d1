/*
 * Models network responses mapped through the sync attributes. A common base holds a completed
 * objective count, and a loot response adds item quantities by id and a level-up result. The base
 * Clear restores the count's sentinel, while the loot Clear empties loots and clears the level-up
 * object in place. Destroy and Reset do nothing here.
 */
using Valmetec.Network;
using CyneTor.Type;
using System.Collections.Generic;

namespace CyneTor.Model
{
    [SyncModel]
    public class NetworkCommonResponseModel : Valmetec.Model.IModel
    {
        /// <summary>
        /// int.MinValue marks that no count has been received yet, keeping it distinct from a real
        /// count of 0.
        /// </summary>
        private int _completedObjectiveQuantity = int.MinValue;
        [SyncProperty]
        public int completedObjectiveQuantity {
            get { return _completedObjectiveQuantity; }
            set { _completedObjectiveQuantity = value; }
        }

        public virtual void Clear() {
            _completedObjectiveQuantity = int.MinValue;
        }

        public void Destroy()
        {
        }

        public void Reset()
        {
        }
    }

    [SyncModel]
    public class NetworkLootResponseModel : NetworkCommonResponseModel
    {
        private Dictionary<uint, int> _loots = new Dictionary<uint, int>();
        [SyncProperty]
        public Dictionary<uint, int> loots {
            get { return _loots; }
            set { _loots = value; }
        }

        private LevelUpResponse _levelUp = new LevelUpResponse();
        [SyncProperty]
        public LevelUpResponse levelup {
            get { return _levelUp; }
            set { _levelUp = value; }
        }

        /// <summary>
        /// Clears the existing objects instead of replacing them, so references held to loots or
        /// levelup keep pointing at the same objects.
        /// </summary>
        public override void Clear() {
            _loots.Clear();
            _levelUp.Clear();
        }
    }
}
