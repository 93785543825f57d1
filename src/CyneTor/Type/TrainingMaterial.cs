/*
 * Defines synced response shapes: objective progress per id, a level-up result with its loot by
 * item id, and a training material listing with a modulo value.
 */
using System.Collections.Generic;

using Valmetec.Network;
using Valmetec.Model;

namespace CyneTor.Type
{
    [System.Serializable]
    public class ObjectiveResponse
    {
        [SyncProperty]
        public uint                 id { get; set; }

        [SyncProperty]
        public int                  currentQuantity { get; set; }

        [SyncProperty]
        public bool                 isCollected { get; set; }
    }

    [System.Serializable]
    public class LevelUpResponse
    {
        [SyncProperty]
        public int                  level { get; set; }

        [SyncProperty]
        public int                  playerXp { get; set; }

        /// <summary>
        /// The backing dictionary exists from construction, so reading loots before a sync yields
        /// an empty map rather than null; the setter may replace it.
        /// </summary>
        Dictionary<uint, int>       _loots = new Dictionary<uint, int>();
        [SyncProperty]
        public Dictionary<uint, int>  loots { get { return _loots; } set { _loots = value; } }

        /// <summary>
        /// Resets level and empties the loot map in place; playerXp keeps its value.
        /// </summary>
        public void Clear()
        {
            level = 0;
            _loots.Clear();
        }
    }

    [System.Serializable]
    public class TrainingMaterialListingResponse
    {
        Dictionary<uint, int>   _list = new Dictionary<uint, int>();

        [SyncProperty]
        public Dictionary<uint, int>        list { get { return _list; } set { _list = value; } }

        [SyncProperty]
        public int                          modulo { get; set; }
    }
}
