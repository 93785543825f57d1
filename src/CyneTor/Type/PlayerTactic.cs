/*
 * Serializable record of a player's chosen soldiers, order ids and leader soldier, with each
 * property marked SyncProperty. The constructor starts with an empty soldier list and a
 * zero-filled order array of PlayerModel.ORDER_MAX_COUNT slots, so the number of order slots is
 * fixed.
 */
using System.Collections.Generic;
using Valmetec.Network;
using CyneTor.Model;

namespace CyneTor.Type
{
    [System.Serializable]
    public class PlayerTactic
    {
        public PlayerTactic()
        {
            selectedSoldierIds = new List<uint>();
            selectedOrderIds = new uint[PlayerModel.ORDER_MAX_COUNT];
        }

        [SyncProperty] public List<uint> selectedSoldierIds { get; set; }
        [SyncProperty] public uint[] selectedOrderIds { get; set; }

        [SyncProperty] public uint leaderSoldierId { get; set; }
    }
}
