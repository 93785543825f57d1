/*
 * Reads predefined soldier loadouts from JSON text into a caller dictionary keyed by loadout id.
 * Each entry first collects its stat list into an id-to-value map, then combines its id, its name,
 * a SoldierProgression built from its soldier, rank, level, mod level and weapon fields, and the
 * stats into a SoldierLoadoutConfig. Any entry that fails is logged and skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using CyneTor.Model;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Parser
{
    public class SoldierLoadoutParser
    {
        public SoldierLoadoutParser()
        {
        }

        /// <summary>
        /// Entries are added with Add, so a loadout id already in the dictionary throws, and that
        /// loadout is logged and skipped while the earlier one stays.
        /// </summary>
        static public void Parse(string json, ref Dictionary<int, SoldierLoadoutConfig> soldierLoadoutIdToConfig)
        {
            var parser = JSON.CreateFromText(json);
            var SerializedConfigs = parser.ToJSONList(SoldierLoadoutConfigHelper.ROOT);
            int length = SerializedConfigs.Count;
            for (int i = 0; i < length; ++i)
            {
                try
                {
                    var Stats = new Dictionary<uint, float>();
                    var SerializedStatList = SerializedConfigs[i].ToJSONList(SoldierLoadoutConfigHelper.STAT_ROOT);
                    int LengthStat = SerializedStatList.Count;
                    for (int j = 0; j < LengthStat; ++j)
                    {
                        // A repeated stat id makes Add throw, which abandons the whole loadout
                        // rather than just that stat.
                        Stats.Add(SerializedStatList[j].ToUInt(SoldierLoadoutConfigHelper.STAT_ID),
                                SerializedStatList[j].ToFloat(SoldierLoadoutConfigHelper.STAT_VALUE));
                    }
                    // Field mapping to note: the mod level key fills gearLevel and the weapon id
                    // key fills selectedWeaponIndex.
                    var loadoutConfig = new SoldierLoadoutConfig(SerializedConfigs[i].ToInt(SoldierLoadoutConfigHelper.ID),
                                                                    SerializedConfigs[i].ToString(SoldierLoadoutConfigHelper.NAME),
                                                                    new SoldierProgression
                                                                    {
                                                                        soldierId = SerializedConfigs[i].ToUInt(SoldierLoadoutConfigHelper.SOLDIER_ID),
                                                                        rank = SerializedConfigs[i].ToInt(SoldierLoadoutConfigHelper.RANK),
                                                                        soldierLevel = SerializedConfigs[i].ToInt(SoldierLoadoutConfigHelper.LEVEL),
                                                                        gearLevel = SerializedConfigs[i].ToInt(SoldierLoadoutConfigHelper.MOD_LEVEL),
                                                                        selectedWeaponIndex = SerializedConfigs[i].ToInt(SoldierLoadoutConfigHelper.WEAPON_ID)
                                                                    }
                                                                    , Stats
                                                                );

                    // Inserted only after all fields and stats parsed, so a failed loadout leaves
                    // no partial entry.
                    soldierLoadoutIdToConfig.Add(loadoutConfig.id, loadoutConfig);
                }
                catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}
