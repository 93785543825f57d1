/*
 * Maps fixed numeric stat ids to StatEnum values through one shared static lookup table.
 */
using System.Collections.Generic;
using CyneTor.Enum;

namespace CyneTor.Helper
{
    public class StatIdHelper
    {
        /// <summary>
        /// Keys must be distinct, since a duplicate would throw while the type initialises. Values
        /// need not be: four ids all map to PS_OFFENSE, so looking up an id from an enum value has
        /// no single answer.
        /// </summary>
        public static readonly Dictionary<uint, StatEnum> idToStatEnum = new Dictionary<uint, StatEnum>()
        {
            { 942814832, StatEnum.BS_HP},
            { 1582396667, StatEnum.BS_DMG},
            { 2429397332, StatEnum.BS_ARMOR},
            { 2715814753, StatEnum.BS_SKILL_DMG},
            { 3443652493, StatEnum.BS_SKILL_ARMOR},
            { 304532318, StatEnum.BS_CRIT_BONUS},
            { 3901494436, StatEnum.BS_CRIT_CHANCE},
            { 1037733737, StatEnum.BS_COOLDOWN},
            { 1371706810, StatEnum.BS_TENACITY},
            { 3184706577, StatEnum.BS_POTENCY},

            {2064751253, StatEnum.PS_OFFENSE},
            {1858414626, StatEnum.PS_OFFENSE},
            {2239462773, StatEnum.PS_OFFENSE},
            {2942365860, StatEnum.PS_OFFENSE},
            {2546342329, StatEnum.PS_DEFENSE},
            {462271384, StatEnum.PS_SPECIAL},
            
            {3360582359, StatEnum.HEAL_RECEIVED},
        };
    }
}
