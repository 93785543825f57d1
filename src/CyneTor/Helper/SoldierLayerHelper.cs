/*
 * Tests whether a soldier's config matches layer ids. IsSoldierFittingLayer accepts one id if it
 * equals any of seven id fields on the config. IsSoldierFittingLayers sorts a list of ids into
 * role, sub-role, faction and expertise groups, using the id lists held by the soldiers model. It
 * then requires at least one match inside each group that appears, and ignores ids that belong to
 * no group.
 */
using System.Collections.Generic;
using CyneTor.Type;

namespace CyneTor.Helper
{
    public class SoldierLayerHelper
    {
        public static readonly uint ROLE_TANK = 1125145275;
        public static readonly uint ROLE_SUPPORT = 176578013;
        public static readonly uint ROLE_DPS = 2492535275;
        public static readonly uint FACTION_NONE = 2593312701;

        /// <summary>
        /// Keys of the per-group result map in IsSoldierFittingLayers; only these four groups take
        /// part in the multi-layer test.
        /// </summary>
        private enum LAYER_TYPE
        {
            ROLE,
            SUB_ROLE,
            FACTION,
            EXPERTISE
        }

        public static bool IsSoldierFittingLayer(SoldierConfig soldierConfig, uint layerId)
        {
            // One match is enough, whatever the field: an id equal to the soldier's gender id
            // passes just as a role id would.
            return soldierConfig.roleId == layerId ||
                   soldierConfig.subRoleId == layerId ||
                   soldierConfig.factionId == layerId ||
                   soldierConfig.expertiseId == layerId ||
                   soldierConfig.alignmentId == layerId ||
                   soldierConfig.genderId == layerId ||
                   soldierConfig.weaponFamilyId == layerId;
        }

        public static bool IsSoldierFittingLayers(
            Model.SoldiersModel soldiersModel,
            SoldierConfig soldierConfig,
            List<uint> layerIds)
        {
            var nbLayers = layerIds.Count;
            // Holds one flag per group seen so far. A group missing from the map puts no limit on
            // the soldier, so an empty or unrecognised list returns true.
            Dictionary<LAYER_TYPE, bool> layerChecks = new Dictionary<LAYER_TYPE, bool>();
            for (int i = 0; i < nbLayers; i++)
            {
                // Groups are tested in this order, so an id listed under several groups counts
                // only for the first. Example: ids {roleA, roleB, factionX} with roleId roleB and
                // factionId factionY give ROLE true and FACTION false, so the result is false.
                if (soldiersModel.roleLayerIds.Contains(layerIds[i]))
                {
                    if (layerChecks.ContainsKey(LAYER_TYPE.ROLE))
                    {
                        layerChecks[LAYER_TYPE.ROLE] =
                            layerChecks[LAYER_TYPE.ROLE] || soldierConfig.roleId == layerIds[i];
                    }
                    else
                    {
                        // The first id of a group sets the flag, and later ids can only turn it
                        // true, which gives an OR within the group.
                        layerChecks[LAYER_TYPE.ROLE] = soldierConfig.roleId == layerIds[i];
                    }
                }
                else if (soldiersModel.subRoleLayerIds.Contains(layerIds[i]))
                {
                    if (layerChecks.ContainsKey(LAYER_TYPE.SUB_ROLE))
                    {
                        layerChecks[LAYER_TYPE.SUB_ROLE] =
                            layerChecks[LAYER_TYPE.SUB_ROLE] || soldierConfig.subRoleId == layerIds[i];
                    }
                    else
                    {
                        layerChecks[LAYER_TYPE.SUB_ROLE] = soldierConfig.subRoleId == layerIds[i];
                    }
                }
                else if (soldiersModel.factionLayerIds.Contains(layerIds[i]))
                {
                    if (layerChecks.ContainsKey(LAYER_TYPE.FACTION))
                    {
                        layerChecks[LAYER_TYPE.FACTION] =
                            layerChecks[LAYER_TYPE.FACTION] || soldierConfig.factionId == layerIds[i];
                    }
                    else
                    {
                        layerChecks[LAYER_TYPE.FACTION] = soldierConfig.factionId == layerIds[i];
                    }
                }
                else if (soldiersModel.expertiseLayerIds.Contains(layerIds[i]))
                {
                    if (layerChecks.ContainsKey(LAYER_TYPE.EXPERTISE))
                    {
                        layerChecks[LAYER_TYPE.EXPERTISE] =
                            layerChecks[LAYER_TYPE.EXPERTISE] || soldierConfig.expertiseId == layerIds[i];
                    }
                    else
                    {
                        layerChecks[LAYER_TYPE.EXPERTISE] = soldierConfig.expertiseId == layerIds[i];
                    }
                }
            }

            // This is an AND across groups: any group with no match fails the soldier.
            foreach (var check in layerChecks)
            {
                if (!check.Value)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
