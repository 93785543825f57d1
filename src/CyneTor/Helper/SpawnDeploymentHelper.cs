/*
 * Keeps nine fixed interest points per team on the ground plane and ranks cover objects by
 * distance. SetCoverDeploy orders every cover by squared distance to one spawn's interest point
 * and stores their cover indices nearest first. SetNearsestCover does the same for each player
 * cover, against a copy of the enemy cover list. Both write into dictionaries the caller owns, and
 * replace any list already stored under the same key.
 */
using System;
using System.Collections.Generic;
using CyneTor.AI.PostInitController;
using UnityEngine;

namespace CyneTor.Helper
{
    [Serializable]
    public class SpawnDeploymentHelper
    {
        public Dictionary<int, Vector3> _redSpawnBattleInterestPoint;
        public Dictionary<int, Vector3> _blueSpawnBattleInterestPoint;

        //The zone x/z
        private const float _zoneWidth = 9;
        /// <summary>
        /// Used as the z offset: each column of interest points has one point at z 0 and one each
        /// at -8 and +8.
        /// </summary>
        private const float _zoneHeight = 8;

        public SpawnDeploymentHelper()
        {
            // Red points mirror blue across x = 0. Key 0 is (-2, 0, 0), keys 3 to 5 sit at x -4.5
            // and keys 6 to 8 at x -9. Keys 1, 4 and 7 are at z -8, and keys 2, 5 and 8 at z +8.
            _redSpawnBattleInterestPoint = new Dictionary<int, Vector3>
            {
                {0, new Vector3(-2f, 0, 0)},
                {1, new Vector3(-2f, 0, -_zoneHeight)},
                {2, new Vector3(-2, 0, _zoneHeight)},
                {3, new Vector3(-9f / 2, 0, 0)},
                {4, new Vector3(-9f / 2, 0, -_zoneHeight)},
                {5, new Vector3(-9f / 2, 0, _zoneHeight)},
                {6, new Vector3(-_zoneWidth, 0, 0)},
                {7, new Vector3(-_zoneWidth, 0, -_zoneHeight)},
                {8, new Vector3(-_zoneWidth, 0, _zoneHeight)}
            };

            _blueSpawnBattleInterestPoint = new Dictionary<int, Vector3>
            {
                {0, new Vector3(2, 0, 0)},
                {1, new Vector3(2, 0, -_zoneHeight)},
                {2, new Vector3(2, 0, _zoneHeight)},
                {3, new Vector3(_zoneWidth / 2, 0, 0)},
                {4, new Vector3(_zoneWidth / 2, 0, -_zoneHeight)},
                {5, new Vector3(_zoneWidth / 2, 0, _zoneHeight)},
                {6, new Vector3(_zoneWidth, 0, 0)},
                {7, new Vector3(_zoneWidth, 0, -_zoneHeight)},
                {8, new Vector3(_zoneWidth, 0, _zoneHeight)}
            };
        }

        /// <summary>
        ///     Set the closest cover
        /// </summary>
        private void SetCoverDeploy(
            int spawnIndex,
            Dictionary<int, Vector3> interestPoint,
            List<CoverPostSmartObjectCreationController> covers,
            Dictionary<int, List<int>> spawnIndexToCoverIndexes)
        {
            // Sorts the caller's list in place, so its order afterwards reflects this spawn.
            // Squared distance keeps the same order as real distance without a square root. A
            // spawnIndex outside 0 to 8 throws KeyNotFoundException.
            covers.Sort((CoverPostSmartObjectCreationController a, CoverPostSmartObjectCreationController b) =>
            {
                float distA = Vector3.SqrMagnitude(interestPoint[spawnIndex] - a.transform.position);
                float distB = Vector3.SqrMagnitude(interestPoint[spawnIndex] - b.transform.position);
                return distA.CompareTo(distB);
            });

            // A new list replaces any earlier ranking for this spawn instead of appending to it.
            spawnIndexToCoverIndexes[spawnIndex] = new List<int>();
            for (int i = 0; i < covers.Count; i++)
            {
                spawnIndexToCoverIndexes[spawnIndex].Add(covers[i].coverIndex);
            }
        }

        /// <summary>
        ///     This method set the closest enemy cover from each cover.
        /// </summary>
        private void SetNearsestCover(
            List<CoverPostSmartObjectCreationController> playerCovers,
            List<CoverPostSmartObjectCreationController> enemyCovers,
            Dictionary<int, List<int>> coverIndexToClosestEnemyCoverIndexes)
        {
            for (int i = 0; i < playerCovers.Count; ++i)
            {
                coverIndexToClosestEnemyCoverIndexes[playerCovers[i].coverIndex] = new List<int>();

                // Copying keeps the caller's enemy list in its original order across iterations.
                List<CoverPostSmartObjectCreationController> sortedEnemyCovers =
                    new List<CoverPostSmartObjectCreationController>(enemyCovers);

                sortedEnemyCovers.Sort(
                    (coverA, coverB) => Vector3.SqrMagnitude(playerCovers[i].transform.position -
                        coverA.transform.position)
                        .CompareTo(Vector3.SqrMagnitude(playerCovers[i].transform.position -
                            coverB.transform.position)));

                for (int j = 0; j < sortedEnemyCovers.Count; ++j)
                {
                    coverIndexToClosestEnemyCoverIndexes[playerCovers[i].coverIndex].Add(
                        sortedEnemyCovers[j].coverIndex);
                }
            }
        }
    }
}
