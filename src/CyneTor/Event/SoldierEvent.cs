/*
 * Soldier events share one base that carries the soldier's uint id. SoldierModEvent adds a slot
 * index and SoldierTrainingEvent adds a level. Each subclass forwards the id and soldier id to
 * SoldierEvent's constructor, so listeners can read soldierId from any of them. The subclasses add
 * no ids of their own; the caller picks one of the ids defined here.
 */
using Valmetec.Event;

namespace CyneTor.Event
{
    public class SoldierEvent : ValmetecEvent
    {
        public static readonly int UNLOCK_SOLDIER = EventIdProvider.GetNextId("SoldierEvent.UNLOCK_SOLDIER");
        public static readonly int UPGRADE_SOLDIER_RANK = EventIdProvider.GetNextId("SoldierEvent.UPGRADE_SOLDIER_RANK");
        public static readonly int TRAIN_SOLDIER = EventIdProvider.GetNextId("SoldierEvent.TRAIN_SOLDIER");
        public static readonly int EQUIP_SOLDIER = EventIdProvider.GetNextId("SoldierEvent.EQUIP_SOLDIER");
        public static readonly int UPGRADE_SOLDIER_MOD = EventIdProvider.GetNextId("SoldierEvent.UPGRADE_SOLDIER_MOD");
        public static readonly int SELECT_SOLDIER = EventIdProvider.GetNextId("SoldierEvent.SELECT_SOLDIER");
        public static readonly int TRAINING_INFO = EventIdProvider.GetNextId("SoldierEvent.TRAINING_INFO");
        public static readonly int TRAINABLE_INFO = EventIdProvider.GetNextId("SoldierEvent.TRAINABLE_INFO");
        public static readonly int MARK_POPUP_AS_READ = EventIdProvider.GetNextId("SoldierEvent.MARK_POPUP_AS_READ");

        /// <summary>
        /// Set for every id here, so even info-style requests identify the soldier they concern.
        /// </summary>
        public uint soldierId;
            
        public SoldierEvent(int eventId, uint soldierId) : base(eventId)
        {
            this.soldierId = soldierId;
        }
    }

    /// <summary>
    /// Adds the index of the mod slot being acted on, for example under UPGRADE_SOLDIER_MOD.
    /// </summary>
    public class SoldierModEvent : SoldierEvent
    {
        public int slotIndex;
        
        public SoldierModEvent(int eventId, uint soldierId, int slotIndex) : base(eventId, soldierId)
        {
            this.slotIndex = slotIndex;
        }
    }
    
    /// <summary>
    /// Adds an int level next to the soldier id, for example under TRAIN_SOLDIER.
    /// </summary>
    public class SoldierTrainingEvent : SoldierEvent
    {
        public int level;
    
        public SoldierTrainingEvent(int eventId, uint soldierId, int level) : base(eventId, soldierId)
        {
            this.level = level;
        }
    }
}
