/*
 * Holds objective data: response shapes for item-finding results, whose SyncProperty members carry
 * the synced values, and configuration classes for daily objectives and achievements that share a
 * common base. The base constructor fills identity, text, quantity, loot table and link fields;
 * each subclass adds its own level bounds or achievement chaining data.
 */
using System.Collections.Generic;
using UnityEngine.Events;

using Valmetec.Network;
using CyneTor.Enum;

namespace CyneTor.Type
{
    [System.Serializable]
    public class FindItemLootResponse
    {
        [SyncProperty]
        public uint             id { get; set; }

        [SyncProperty]
        public int              minDropCount { get; set; }

        [SyncProperty]
        public int              maxDropCount { get; set; }

        /// <summary>
        /// Resets to an empty state with the widest drop range, int.MinValue to int.MaxValue.
        /// </summary>
        public void Clear()
        {
            id = 0;
            minDropCount = int.MinValue;
            maxDropCount = int.MaxValue;
        }
    }
    
    [System.Serializable]
    public class FindItemResponse
    {
        List<FindItemLootResponse>      _findItemLootReponses = new List<FindItemLootResponse>();

        [SyncProperty]
        public uint                     id { get; set; }
        [SyncProperty]
        public List<FindItemLootResponse> items { get { return _findItemLootReponses; } set { _findItemLootReponses = value; } }

        /// <summary>
        /// Clears whichever list the items property currently holds, in place, so any other holder
        /// of that list sees it emptied.
        /// </summary>
        public void Clear()
        {
            id = 0;
            items.Clear();
        }
    }

    /// <summary>
    /// type is not set by this constructor; only AchievementConfig assigns it, so
    /// DailyObjectiveConfig keeps the enum's default value.
    /// </summary>
    public abstract class AbstractObjectiveConfig
    {
        public string                   referenceId = string.Empty;
        public uint                     id;
        public ObjectiveEnum            type;

        public string                   name = string.Empty;
        public string                   description = string.Empty;
        public string                   icon = string.Empty;

        public int                      quantity = int.MinValue;
        public uint                     lootTableId;

        public uint                     linkId;
        public uint                     linkParameter;

        public AbstractObjectiveConfig(uint id, string referenceId, string name, string description, string icon, int quantity,
                                       uint lootTableId, uint linkId, uint linkParameter)
        {
            this.id             = id;
            this.referenceId    = referenceId;

            this.name           = name;
            this.description    = description;
            this.icon           = icon;

            this.quantity       = quantity;
            this.lootTableId    = lootTableId;

            this.linkId         = linkId;
            this.linkParameter  = linkParameter;
        }
    }

    //Daily objectives

    public class DailyObjectiveConfig : AbstractObjectiveConfig
    {
        /// <summary>
        /// These defaults span the whole int range, but the constructor always replaces them with
        /// its arguments.
        /// </summary>
        public int                      playerLevelMin = int.MinValue;
        public int                      playerLevelMax = int.MaxValue;

        public DailyObjectiveConfig(uint id, string referenceId, string name, string description, string icon, int quantity,
                                    uint lootTableId, uint linkId, uint linkParameter,
                                    int playerLevelMin, int playerLevelMax)
            : base(id, referenceId, name, description, icon, quantity,
                   lootTableId, linkId, linkParameter)
        {
            this.playerLevelMin = playerLevelMin;
            this.playerLevelMax = playerLevelMax;
        }
    }

    public class AchievementConfig : AbstractObjectiveConfig
    {
        public uint                     nextAchievementId;
        public bool                     isStartingAchievement = false;

        public AchievementTypeEnum      achivevementType;

        public AchievementConfig(uint id, string referenceId, string name, string description, string icon, int quantity,
                                 uint lootTableId, uint linkId, uint linkParameter,
                                 uint nextAchievementId, bool isStartingAchievement,
                                 AchievementTypeEnum achievementType)
            : base(id, referenceId, name, description, icon, quantity,
                   lootTableId, linkId, linkParameter)
        {
            // Sets the objective type that the base constructor leaves unset.
            this.type = ObjectiveEnum.ACHIEVEMENT;
            this.nextAchievementId  = nextAchievementId;
            this.isStartingAchievement = isStartingAchievement;
            this.achivevementType = achievementType;
        }
    }
}
