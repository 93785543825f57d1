/*
 * Reads soldier definitions from JSON text into a dictionary the caller owns, keyed by soldier id.
 * Each entry in the list under the root key becomes a SoldierConfig, set field by field, and the
 * nested ability, stat, trait, weapon and mod slot data is passed to the matching parsers. Each
 * entry is handled inside its own try, so one failing entry is logged and skipped while the rest
 * still load.
 */
using Json.Parser;
using CyneTor.Type;
using System;
using System.Collections.Generic;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.Parser
{
    public static class SoldierConfigParser
    {
        /// <summary>
        /// The dictionary is filled in place and not cleared first, so repeated calls merge their
        /// soldiers into whatever it already holds.
        /// </summary>
        public static void Parse(string json, Dictionary<uint, SoldierConfig> soldierIdToSoldiers)
        {
            var parser = JSON.CreateFromText(json);
            var serializedConfigs = parser.ToJSONList(SoldierConfigHelper.SOLDIER_CONFIG_ROOT);
            int length = serializedConfigs.Count;
            for (int i = 0; i < length; ++i)
            {
                try
                {
                    var config = new SoldierConfig();
                    // Every field is read through the same list element; a missing or wrongly
                    // typed key that makes a reader throw drops the whole soldier, not just that
                    // field.
                    config.id = serializedConfigs[i].ToUInt(SoldierConfigHelper.ID);
                    config.firstName = serializedConfigs[i].ToString(SoldierConfigHelper.FIRST_NAME);
                    config.secondName = serializedConfigs[i].ToString(SoldierConfigHelper.SECOND_NAME);
                    config.bioName = serializedConfigs[i].ToString(SoldierConfigHelper.BIO_NAME);
                    config.tierId = serializedConfigs[i].ToUInt(SoldierConfigHelper.TIER_ID);
                    config.prefabPath = serializedConfigs[i].ToString(SoldierConfigHelper.PREFAB_PATH);
                    config.prefabLowPath = serializedConfigs[i].ToString(SoldierConfigHelper.PREFAB_LOW_PATH);
                    config.archetypePath = serializedConfigs[i].ToString(SoldierConfigHelper.ARCHETYPE_PATH);
                    // Cover priority is derived from the archetype path assigned just above, so
                    // this line must stay after that assignment.
                    config.coverPriorityScore = ArchetypeHelper.GetCoverPriority(config.archetypePath);
                    config.activeAbilityTag = serializedConfigs[i].ToString(SoldierConfigHelper.ACTIVE_ABILITY_TAG);
                    config.passiveAbilityTag = serializedConfigs[i].ToString(SoldierConfigHelper.PASSIVE_ABILITY_TAG);
                    config.moveSpeed = serializedConfigs[i].ToFloat(SoldierConfigHelper.MAX_SPEED);
                    config.strafSpeed = serializedConfigs[i].ToFloat(SoldierConfigHelper.STRAF_SPEED);
                    config.sprintSpeed = serializedConfigs[i].ToFloat(SoldierConfigHelper.SPRINT_SPEED);
                    config.weaponFamilyId = serializedConfigs[i].ToUInt(SoldierConfigHelper.WEAPON_FAMILY_ID);
                    // Nested parsers get the sub-list or sub-object for this soldier; an exception
                    // from any of them (the stat and mod slot parsers catch none) falls through to
                    // this entry's catch.
                    config.abilityConfigs = AbilityConfigParser.Parse(serializedConfigs[i].ToJSONList(SoldierConfigHelper.ABILITIES));
                    config.rawStat = SoldierStatParser.Parse(serializedConfigs[i].ToJSON(SoldierConfigHelper.STAT));
                    config.traits = TraitConfigParser.Parse(serializedConfigs[i].ToJSONList(SoldierConfigHelper.TRAITS));
                    config.weapons = WeaponConfigParser.Parse(serializedConfigs[i].ToJSONList(SoldierConfigHelper.WEAPONS));
                    // Yields a map from mod level to that level's slot configs; see
                    // SoldierModSlotConfigParser for how levels are numbered.
                    config.soldierModLevelToSoldierModSlotConfig = SoldierModSlotConfigParser.Parse(serializedConfigs[i].ToJSONList(SoldierConfigHelper.SOLDIER_MODS));
                    config.isNpc = serializedConfigs[i].ToBoolean(SoldierConfigHelper.NPC);
                    config.isLeader = serializedConfigs[i].ToBoolean(SoldierConfigHelper.IS_LEADER);
                    config.morphology = serializedConfigs[i].ToString(SoldierConfigHelper.MORPHOLOGY);
                    config.referenceId = serializedConfigs[i].ToString(SoldierConfigHelper.SOLDIER_KEY);
                    config.portraitSmall = serializedConfigs[i].ToString(SoldierConfigHelper.PORTRAIT_SMALL);
                    config.portraitLarge = serializedConfigs[i].ToString(SoldierConfigHelper.PORTRAIT_LARGE);

                    config.alignmentId = serializedConfigs[i].ToUInt(SoldierConfigHelper.ALIGNMENT_ID);
                    config.factionId = serializedConfigs[i].ToUInt(SoldierConfigHelper.FACTION_ID);
                    config.roleId = serializedConfigs[i].ToUInt(SoldierConfigHelper.ROLE_ID);
                    config.expertiseId = serializedConfigs[i].ToUInt(SoldierConfigHelper.EXPERTISE_ID);
                    config.subRoleId = serializedConfigs[i].ToUInt(SoldierConfigHelper.SUB_ROLE_ID);

                    // Biography, gender, nationality and body fields are read only for non-NPC
                    // soldiers; NPC configs keep whatever defaults SoldierConfig gives them.
                    if (config.isNpc == false)
                    {
                        config.bio = serializedConfigs[i].ToString(SoldierConfigHelper.BIO_DESC);
                        config.genderId = serializedConfigs[i].ToUInt(SoldierConfigHelper.GENDER_ID);
                        config.nationality = serializedConfigs[i].ToString(SoldierConfigHelper.NATIONALITY);
                        config.nationFlag = serializedConfigs[i].ToString(SoldierConfigHelper.NATION_FLAG);
                        config.height = serializedConfigs[i].ToString(SoldierConfigHelper.HEIGHT);
                        config.age = serializedConfigs[i].ToInt(SoldierConfigHelper.AGE);
                        config.weight = serializedConfigs[i].ToString(SoldierConfigHelper.WEIGHT);
                    }

                    // Stored only after every field parsed, so a half-built config never enters
                    // the dictionary; indexer assignment means a later entry with the same id
                    // replaces an earlier one.
                    soldierIdToSoldiers[config.id] = config;
                }
                catch (Exception ex)
                {
                    // Logs and moves on to the next entry, so the number of loaded soldiers can be
                    // smaller than the JSON list.
                    Debug.LogException(ex);
                }
            }
        }
    }
}
