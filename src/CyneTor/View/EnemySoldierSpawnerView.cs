/*
 * Gives the spawner the red team and, once ready to spawn, builds its soldiers from the current
 * wave's loadout. Each loadout entry adds one element to each of three parallel lists:
 * progressions, stats and per-stat percentage buffs. All three use the same index, so position i
 * in each list describes the same soldier. Trait buffs come from those progressions, and all four
 * collections then go to SpawnTeamSoldiers.
 */
using System.Collections.Generic;
using CyneTor.Helper;
using CyneTor.Type;

namespace CyneTor.View
{
    public class EnemySoldierSpawnerView : SoldierSpawnerView
    {
        public EnemySoldierSpawnerView()
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            
            // The team is set after base.Initialize, so this value is the one kept.
            _team = TeamHelper.RED;
        }

        protected override void ReadyToSpawnHandler()
        {
            List<SoldierProgression> soldierProgressions = new List<SoldierProgression>();
            List<Stat> soldierStats = new List<Stat>();
            List<Dictionary<uint, float>> soldierPercentageBuffs = new List<Dictionary<uint, float>>();

            foreach (SoldierLoadoutConfig soldierLoadoutConfig in _battleModel.GetCurrentWaveSoldierLoadout())
            {
                // Base stats come from the soldier config that matches the progression's soldier
                // id, not from the loadout entry.
                SoldierConfig soldierConfig = _soldiersModel.GetSoldierConfigById(soldierLoadoutConfig.soldierProgression.soldierId);
                Stat stat = new Stat(new Stat(soldierConfig.rawStat));
                
                soldierProgressions.Add(soldierLoadoutConfig.soldierProgression);
                soldierStats.Add(stat);
                soldierPercentageBuffs.Add(soldierLoadoutConfig.statIdToPercentage);
            }

            // No leader id is passed here, unlike the player spawner.
            Dictionary<uint, List<Buff>> soldierIdToBuffs = GetSoldierIdToTraitBuffs(soldierProgressions);
            SpawnTeamSoldiers(soldierProgressions, soldierIdToBuffs, soldierStats, soldierPercentageBuffs);
        }
    }
}
