/*
 * Turns one soldier's mod data into a map from mod level to the configs of that level's slots. The
 * index in the outer list is the level key, and each slot's equipped bonuses, free bonuses and
 * part quantities are copied into that slot's dictionaries. Nothing is caught here; when called
 * from SoldierConfigParser, a failure drops that one soldier.
 */
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Parser
{
    public static class SoldierModSlotConfigParser
    {
        public static Dictionary<int, List<SoldierModSlotConfig>> Parse(List<JSON> serializedSoldierModSlots)
        {
            var soldierModLevelToSoldierModSlotConfig = new Dictionary<int, List<SoldierModSlotConfig>>();
            // Level 0 starts as null, but the loop's first iteration replaces it whenever the
            // input is non-empty; only an empty input returns {0: null}.
            soldierModLevelToSoldierModSlotConfig[0] = null;

            for (int i = 0; i < serializedSoldierModSlots.Count; i++)
            {
                var serializedSoldierModSlotConfig = serializedSoldierModSlots[i].ToJSONList(SoldierConfigHelper.SOLDIER_SLOTS);
                // The level is the list position i, not a value read from JSON, so reordering the
                // JSON list changes the levels.
                soldierModLevelToSoldierModSlotConfig[i] = new List<SoldierModSlotConfig>();

                for (int j = 0; j < serializedSoldierModSlotConfig.Count; j++)
                {
                    soldierModLevelToSoldierModSlotConfig[i].Add(ParseSoldierModSlot(serializedSoldierModSlotConfig[j]));
                }
            }

            return soldierModLevelToSoldierModSlotConfig;
        }

        /// <summary>
        /// Reads one slot: its gear item and required level, then three keyed lists; a repeated
        /// index within a list keeps the last value.
        /// </summary>
        private static SoldierModSlotConfig ParseSoldierModSlot(JSON json)
        {
            var soldierModSlotConfig = new SoldierModSlotConfig();
            var SerializedEquippedBonusList = json.ToJSONList(SoldierModSlotConfigHelper.EQUIPPED);
            var SerializedFreeBonusList = json.ToJSONList(SoldierModSlotConfigHelper.FREE);
            var SerializedPartList = json.ToJSONList(SoldierModSlotConfigHelper.PARTS);
            soldierModSlotConfig.gearItemId = json.ToUInt(SoldierModSlotConfigHelper.GEAR_PIECE_CRC);
            soldierModSlotConfig.levelRequired = json.ToInt(SoldierModSlotConfigHelper.GEAR_LEVEL_REQ);

            for (int i = 0; i < SerializedEquippedBonusList.Count; ++i)
            {
                // Equipped bonuses are keyed by the buff stat index, with the float bonus as the
                // value.
                soldierModSlotConfig.bsIdToEquippedBonus[SerializedEquippedBonusList[i].ToInt(SoldierModSlotConfigHelper.BUFF_STAT_INDEX)] = SerializedEquippedBonusList[i].ToFloat(SoldierModSlotConfigHelper.BUFF_STAT_VALUE);
            }

            for (int i = 0; i < SerializedFreeBonusList.Count; ++i)
            {
                soldierModSlotConfig.bsIdToFreeBonus[SerializedFreeBonusList[i].ToInt(SoldierModSlotConfigHelper.BUFF_STAT_INDEX)] = SerializedFreeBonusList[i].ToFloat(SoldierModSlotConfigHelper.BUFF_STAT_VALUE);
            }

            for (int i = 0; i < SerializedPartList.Count; ++i)
            {
                // Part costs map a part index to the number of that part required.
                soldierModSlotConfig.partIdToPartQuantity[SerializedPartList[i].ToInt(SoldierModSlotConfigHelper.PART_INDEX)] = SerializedPartList[i].ToInt(SoldierModSlotConfigHelper.PART_QUANTITY);
            }

            return soldierModSlotConfig;
        }
    }
}
