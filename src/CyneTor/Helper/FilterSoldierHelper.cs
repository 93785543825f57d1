/*
 * Builds the player's filtered soldier id list and counts filtered soldiers.
 * UpdatePlayerSoldiersSorting picks a pre-sorted source list by sort mode and lock filter. Filter
 * copies that list, drops ids outside the requested layers and replaces the caller's list through
 * the ref parameter. Sort order comes entirely from the source list, because filtering only
 * removes ids. GetSoldierCountByFilters applies the same lock and layer rules but returns only the
 * count.
 */
using CyneTor.Enum;
using CyneTor.Model;
using System.Collections.Generic;

namespace CyneTor.Helper
{
    public static class FilterSoldierHelper
    {
        /// <summary>
        /// Power and weapon-rarity modes each have an unlocked list and an all list on the player
        /// model. Name mode has a single list on the soldiers model, so the lock filter is applied
        /// afterwards.
        /// </summary>
        public static void UpdatePlayerSoldiersSorting(List<uint> layerIds, ref List<uint> sortedSoldierIdList, bool filterLock, SoldierSortingEnum soldierSorting, SoldiersModel soldiersModel, PlayerModel playerModel)
        {
            if (soldierSorting == SoldierSortingEnum.POWER)
            {
                if (filterLock)
                {
                    Filter(playerModel.unlockedSoldiersIdsSortByPower, layerIds, ref sortedSoldierIdList, soldiersModel, playerModel);
                }
                else
                {
                    Filter(playerModel.allSoldiersIdsSortByPower, layerIds, ref sortedSoldierIdList, soldiersModel, playerModel);
                }
            }
            else if (soldierSorting == SoldierSortingEnum.WEAPON_RARITY)
            {
                if (filterLock)
                {
                    Filter(playerModel.unlockSoldiersIdsSortByWeaponRarity, layerIds, ref sortedSoldierIdList, soldiersModel, playerModel);
                }
                else
                {
                    Filter(playerModel.allSoldiersIdsSortByWeaponRarity, layerIds, ref sortedSoldierIdList, soldiersModel, playerModel);
                }
            }
            else if (soldierSorting == SoldierSortingEnum.NAME)
            {
                if (filterLock)
                {
                    Filter(soldiersModel.soldierIdsSortByName, layerIds, ref sortedSoldierIdList, soldiersModel, playerModel);

                    // Each remaining id needs an entry in soldierIdToSoldierProgression, because
                    // the lookup uses the indexer.
                    sortedSoldierIdList.RemoveAll(id=> !playerModel.soldierIdToSoldierProgression[id].unlocked);
                }
                else
                {
                    Filter(soldiersModel.soldierIdsSortByName, layerIds, ref sortedSoldierIdList, soldiersModel, playerModel);
                }
            }

            // Runs in every case. This includes a soldierSorting value that matches none of the
            // three modes, where sortedSoldierIdList is left untouched.
            playerModel.soldierIdsSorted.Execute();
        }

        public static void Filter(List<uint> sortedIds, List<uint> layerIds, ref List<uint> sortedSoldierIdList, SoldiersModel soldiersModel, PlayerModel playerModel)
        {
            // Copying leaves the shared source list unchanged, and RemoveAll keeps the remaining
            // order. A null or empty layerIds skips the layer filter.
            List<uint> l = new List<uint>(sortedIds);

            if (layerIds != null && layerIds.Count > 0)
            {
                l.RemoveAll(id => !SoldierLayerHelper.IsSoldierFittingLayers(soldiersModel, soldiersModel.GetSoldierConfigById(id), layerIds));
            }

            // Assigns a new list to the caller's variable rather than editing the old one, so
            // other references to the old list see no change.
            sortedSoldierIdList = l;
        }

        public static int GetSoldierCountByFilters(List<uint> layerIds, bool filterLock, SoldiersModel soldiersModel, PlayerModel playerModel)
        {            
            List<uint> l = null;

            // The power lists are used only for membership, since order does not affect the count.
            // Example: 10 unlocked soldiers with 3 failing the layers gives 7.
            if (filterLock)
            {
                l = new List<uint>(playerModel.unlockedSoldiersIdsSortByPower);
            }
            else
            {
                l = new List<uint>(playerModel.allSoldiersIdsSortByPower);
            }

            if (layerIds != null && layerIds.Count > 0)
            {
                l.RemoveAll(id => !SoldierLayerHelper.IsSoldierFittingLayers(soldiersModel, soldiersModel.GetSoldierConfigById(id), layerIds));
            }

            return l.Count;
        }

    }
}
