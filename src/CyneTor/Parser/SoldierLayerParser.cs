/*
 * Loads soldier classification layers (role, expertise, faction, alignment, gender and sub role)
 * from one JSON text. For each type, the list under type plus "_Define" is read, each entry
 * becomes a SoldierLayerConfig in one shared dictionary, and its id is appended to that type's id
 * list. After that, sub roles are mapped to their parent role, and factions flagged as not
 * displayable are taken out of the faction id list but stay in the dictionary. Every entry is
 * parsed in its own try, so a bad entry is logged and skipped.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.Parser
{
    public static class SoldierLayerParser
    {
        /// <summary>
        /// Suffixes joined to a type prefix to form field names, such as the type prefix followed
        /// by "_ID_CRC"; ICON and DISPLAY_FACTION are used unprefixed.
        /// </summary>
        private static readonly string ID = "_ID_CRC";
        private static readonly string NAME = "_Name";
        private static readonly string ICON = "Icon";
        private static readonly string ROOT = "_Define";
        private static readonly string DISPLAY_FACTION = "Display_Faction";


        /// <summary>
        /// All collections are filled in place. The faction pass has to run before
        /// RemoveNonDisplayableFaction, since the removal works on the ids it added.
        /// </summary>
        public static void Parse(string jsonText, Dictionary<uint, SoldierLayerConfig> layerConfigs, Dictionary<uint, uint> subRoleIDToRoleID, List<uint> roleLayerIds, List<uint> subRoleLayerIds, List<uint> factionLayerIds, List<uint> expertiseLayerIds, List<uint> alignmentLayerIds, List<uint> genderLayerIds)
        {
            var parser = JSON.CreateFromText(jsonText);

            Parse(parser, CyneTor.Helper.SoldierDataHelper.ROLE, layerConfigs, roleLayerIds);
            Parse(parser, CyneTor.Helper.SoldierDataHelper.EXPERTISE, layerConfigs, expertiseLayerIds);
            Parse(parser, CyneTor.Helper.SoldierDataHelper.FACTION, layerConfigs, factionLayerIds);
            Parse(parser, CyneTor.Helper.SoldierDataHelper.ALIGNMENT, layerConfigs, alignmentLayerIds);
            Parse(parser, CyneTor.Helper.SoldierDataHelper.GENDER, layerConfigs, genderLayerIds);
            Parse(parser, CyneTor.Helper.SoldierDataHelper.SUB_ROLE, layerConfigs, subRoleLayerIds);

            ParseSubRolesParent(parser, CyneTor.Helper.SoldierDataHelper.SUB_ROLE, CyneTor.Helper.SoldierDataHelper.ROLE, subRoleIDToRoleID);
            RemoveNonDisplayableFaction(parser, CyneTor.Helper.SoldierDataHelper.FACTION, factionLayerIds);
        }

        /// <summary>
        /// Ids are read as text and parsed with uint.Parse, so non-numeric or out-of-range text
        /// throws and skips the entry; all types share one result dictionary, so the same id under
        /// two types leaves only the later config there.
        /// </summary>
        static private void Parse(JSON soldierInfoConfigJSON, string type, Dictionary<uint, SoldierLayerConfig> result, List<uint> ids)
        {
            var serializedSoldierInfoConfigs = soldierInfoConfigJSON.ToJSONList(type + ROOT);
            int length = serializedSoldierInfoConfigs.Count;
            for (int i = 0; i < length; ++i)
            {
                try
                {
                    var config = new SoldierLayerConfig(uint.Parse(serializedSoldierInfoConfigs[i].ToString(type + ID)),
                                                        serializedSoldierInfoConfigs[i].ToString(type + NAME),
                                                        serializedSoldierInfoConfigs[i].ToString(ICON));
                    result[config.id] = config;
                    // The id is added once per entry, so an id repeated within a type appears
                    // twice in its list.
                    ids.Add(config.id);
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        static private void ParseSubRolesParent(JSON soldierInfoConfigJSON, string subRoleType, string roleType, Dictionary<uint, uint> result)
        {
            var serializedSoldierInfoConfigs = soldierInfoConfigJSON.ToJSONList(subRoleType + ROOT);
            int length = serializedSoldierInfoConfigs.Count;
            for (int i = 0; i < length; ++i)
            {
                try
                {
                    // Key is the sub role's own id; value is the role id field stored on that same
                    // sub-role entry. A repeated sub role id keeps the last mapping.
                    result[uint.Parse(serializedSoldierInfoConfigs[i].ToString(subRoleType + ID))] = uint.Parse(serializedSoldierInfoConfigs[i].ToString(roleType + ID));
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }

        static private void RemoveNonDisplayableFaction(JSON soldierInfoConfigJSON, string factionPrefix, List<uint> ids)
        {
            var serializedSoldierInfoConfigs = soldierInfoConfigJSON.ToJSONList(factionPrefix + ROOT);
            int length = serializedSoldierInfoConfigs.Count;
            for (int i = 0; i < length; ++i)
            {
                try
                {
                    // Only entries whose flag reads false are removed; List.Remove drops just the
                    // first matching id.
                    if (serializedSoldierInfoConfigs[i].ToBoolean(DISPLAY_FACTION) == false)
                    {
                        ids.Remove(uint.Parse(serializedSoldierInfoConfigs[i].ToString(factionPrefix + ID)));
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            }
        }
    }
}
