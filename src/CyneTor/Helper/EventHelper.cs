/*
 * Supplies a Unix timestamp in whole seconds and checks one soldier against one event gating rule.
 * Numeric rules read the soldier's progression, and attribute rules read its static config. Either
 * way, the outcome is sorted into three grades.
 */
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.Type;
using System;
using System.Collections.Generic;

namespace CyneTor.Helper
{
    public static class EventHelper
    {
        public enum GatingResultType
        {
            FIT,
            COULD_FIT,
            CANNOT_FIT
        }

        /// <summary>
        /// Whole seconds since the Unix epoch; the int cast drops the fraction.
        /// </summary>
        public static int GetTimeStamp()
        {
            return (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
        }

        public static GatingResultType SoldierMatchesGating(SoldierProgression soldierProgression, EventGatingConfig gating, Dictionary<uint, SoldierConfig> soldierConfigs)
        {
            uint id = 0;
            // Rank, level and mod level rules compare with >=: at or above the value gives FIT,
            // and below gives COULD_FIT, so rank 2 against 3 is COULD_FIT. The three cases share
            // one body, so paramType is tested again inside.
            switch(gating.paramType)
            {
                case GatingParamTypeEnum.RANK:
                case GatingParamTypeEnum.LEVEL:
                case GatingParamTypeEnum.MOD_LEVEL:
                    int paramVal = (int)gating.paramValue;
                    if (gating.paramType == GatingParamTypeEnum.RANK && soldierProgression.rank >= paramVal)
                    {
                        return GatingResultType.FIT;
                    }
                    else if (gating.paramType == GatingParamTypeEnum.LEVEL && soldierProgression.soldierLevel >= paramVal)
                    {
                        return GatingResultType.FIT;
                    }
                    else if (gating.paramType == GatingParamTypeEnum.MOD_LEVEL && soldierProgression.gearLevel >= paramVal)
                    {
                        return GatingResultType.FIT;
                    }
                    else
                    {
                        return GatingResultType.COULD_FIT;
                    }
                
                // Attribute rules copy one id from the soldier's config; a soldier id missing from
                // soldierConfigs throws KeyNotFoundException.
                case GatingParamTypeEnum.EXPERTISE:
                    id = soldierConfigs[soldierProgression.soldierId].expertiseId;
                    break;

                case GatingParamTypeEnum.FACTION:
                    id = soldierConfigs[soldierProgression.soldierId].factionId;
                    break;

                case GatingParamTypeEnum.ROLE:
                    id = soldierConfigs[soldierProgression.soldierId].roleId;
                    break;

                case GatingParamTypeEnum.WEAPON:
                    id = soldierConfigs[soldierProgression.soldierId].weaponFamilyId;
                    break;

                case GatingParamTypeEnum.ALIGNMENT:
                    id = soldierConfigs[soldierProgression.soldierId].alignmentId;
                    break;

                case GatingParamTypeEnum.GENDER:
                    id = soldierConfigs[soldierProgression.soldierId].genderId;
                    break;

                // Any other type leaves id at 0, so it fits only when paramValue is 0.
                default:
                    break;
            }

            // Attribute ids must equal the value exactly; a mismatch is CANNOT_FIT, never
            // COULD_FIT.
            if (id == gating.paramValue)
            {
                return GatingResultType.FIT;
            }

            return GatingResultType.CANNOT_FIT;
        }
    }
}
