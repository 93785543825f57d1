/*
 * Per-soldier progression values, plus the formulas that turn a Stat's base and increment entries
 * into final parent and battle stats. UpdateStat runs the stat pass and then UpdatePower, which
 * reads the battle stats that pass just wrote. The stat pass changes the given Stat in place, in a
 * fixed order: parent stats, parent-stat multipliers, mod bonuses, battle stats, the log-scaled
 * crit and cooldown values, and finally the remaining multipliers. slotEquipped is a bit mask with
 * one bit per mod slot, and UpgradeModLevel clears it when gearLevel rises. The static fields are
 * scratch values shared by every instance.
 */
using System.Collections.Generic;
using Valmetec.Network;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.Type 
{
	[System.Serializable]
    public class SoldierProgression
	{
		[SyncProperty]
		public uint soldierId { get; set; }

		[SyncProperty]
		public int soldierLevel { get; set; }

		[SyncProperty]
		public int rank { get; set; }

		[SyncProperty]
		public int gearLevel { get; set; }

		[SyncProperty]
		public int xp { get; set; }

        /// <summary>
        /// unlocked, power and selectedWeaponIndex carry no SyncProperty mark, unlike the other
        /// progression values.
        /// </summary>
        public bool unlocked { get; set; }

        public int power;

		public int selectedWeaponIndex  { get; set; }

		[SyncProperty]
		public int slotEquipped {get; set; }

		static int _PARENT_STAT_LVL_INC_ID = 0;
		static int _PARENT_STAT_GRADE_MODE_INC_ID = 0;
		static float _PARENT_STAT_BASE = 0;
		static float _PARENT_STAT_LVL_INC = 0;
		static float _PARENT_STAT_GRADE_MODE_INC = 0;
		static int _BATTLE_STAT_BASE_ID = 0;
		static int _BATTLE_STAT_PARENT_ID = 0;
		static int _BATTLE_STAT_PARENT_BASE_ID = 0;
		static int _BATTLE_STAT_INC_ID = 0;
		static float _BATTLE_STAT_BASE = 0;
		static float _BATTLE_PARENT_STAT = 0;
		static float _BATTLE_PARENT_STAT_BASE = 0;
		static float _BATTLE_STAT_INC = 0;
		static float _LEVEL_VALUE = 0;
		static float _RESULT = 0;
		static int _PARENT_STAT_BASE_ID = 0;

		/// <summary>
		/// Accumulates mod bonuses keyed by battle stat id. Each update resets it to zero for every
		/// battle stat.
		/// </summary>
		Dictionary<int, float> _bsStatIdToModBonus = new Dictionary<int, float>();

		public SoldierProgression()
		{
		}

		/// <summary>
		/// A new progression starts at level 1, rank 1, zero xp and no equipped slots, and
		/// gearLevel stays at its default of 0.
		/// </summary>
		public SoldierProgression(SoldierConfig soldierConfig)
		{
			soldierId = soldierConfig.id;
			soldierLevel = 1;
			rank = 1;
			xp = 0;
			slotEquipped = 0;
		}

		public void UpdateStatWithoutUpdatingPower(Stat calculatedStat, SoldierConfig soldierConfig, Dictionary<uint, float> statIdToPercentage = null)
		{
			//Count the bonus for the parent stats
			for (int i = 0; i < Stat.PARENT_STAT_IDS.Count; i++)
			{
				int parentStatId = Stat.PARENT_STAT_IDS[i];
				_PARENT_STAT_BASE_ID = Stat.PARENT_STAT_ID_TO_PARENT_STAT_BASE_ID[parentStatId];
				_PARENT_STAT_LVL_INC_ID = Stat.PARENT_STAT_ID_TO_PARENT_STAT_LVL_INC_ID[parentStatId];
				_PARENT_STAT_GRADE_MODE_INC_ID = Stat.PARENT_STAT_ID_TO_PARENT_STAT_GRADE_MODE_INC_ID[parentStatId];

				_PARENT_STAT_BASE = calculatedStat.stats[_PARENT_STAT_BASE_ID];
				_PARENT_STAT_LVL_INC = calculatedStat.stats[_PARENT_STAT_LVL_INC_ID];
				_PARENT_STAT_GRADE_MODE_INC = calculatedStat.stats[_PARENT_STAT_GRADE_MODE_INC_ID];

				// At level 1 the level value is zero, so only the base remains. For example, level
				// 5 with a level increment of 2 gives 8. With base 50, a rank entry of 0.5, gear
				// level 1 and grade increment 0.25, the result is 50 + 8 + 4 + 2 = 64.
				_LEVEL_VALUE = (soldierLevel - 1) * _PARENT_STAT_LVL_INC;
				_RESULT = _PARENT_STAT_BASE + _LEVEL_VALUE + _LEVEL_VALUE * calculatedStat.psRanks[rank] + _LEVEL_VALUE * (gearLevel * _PARENT_STAT_GRADE_MODE_INC);

				calculatedStat.stats[parentStatId] = _RESULT;
			}

			//Count the bonus from absolute stat bonuses
			if (statIdToPercentage != null)
			{
				foreach (KeyValuePair<uint, float> pair in statIdToPercentage)
				{
					if (Stat.PARENT_STAT_ID_TO_PARENT_STAT_BASE_ID.ContainsKey((int)pair.Key))
					{
						calculatedStat.stats[pair.Key] *= pair.Value;
					}
				}
			}

			//Count the bonus for the battle stats
			for (int i = 0; i < Stat.BATTLE_STAT_IDS.Count; i++)
			{
				// Zeroing every battle stat id clears the previous update's bonuses and creates
				// the keys that the additions below require.
				_bsStatIdToModBonus[Stat.BATTLE_STAT_IDS[i]] = 0;
			}

			// Indexing the Dictionary with a gearLevel that has no entry throws
			// KeyNotFoundException.
			var soldierModSlotConfigs = soldierConfig.soldierModLevelToSoldierModSlotConfig[gearLevel];
			for (int soldierModSlotConfigsIndex = 0; soldierModSlotConfigsIndex < soldierModSlotConfigs.Count; soldierModSlotConfigsIndex++)
			{
				var soldierModSlotConfig = soldierModSlotConfigs[soldierModSlotConfigsIndex];
				// Slot index i maps to bit 1 << i. For example, slotEquipped 5 (binary 101) marks
				// slots 0 and 2 as equipped, so they add their equipped bonuses while slot 1 adds
				// its free bonus.
				var slotId = 1 << soldierModSlotConfigsIndex;
				bool isSlotEquipped = (slotEquipped & slotId) != 0;
				if (isSlotEquipped)
				{
					foreach (KeyValuePair<int, float> bsIdToEquippedBonus in soldierModSlotConfig.bsIdToEquippedBonus)
					{
						// Adding to a key that is not a battle stat id throws, because += needs
						// the key to exist already.
						_bsStatIdToModBonus[bsIdToEquippedBonus.Key] += bsIdToEquippedBonus.Value;
					}
				}
				else
				{
					foreach (KeyValuePair<int, float> bsIdToFreeBonus in soldierModSlotConfig.bsIdToFreeBonus)
					{
						_bsStatIdToModBonus[bsIdToFreeBonus.Key] += bsIdToFreeBonus.Value;
					}
				}
			}

			for (int i = 0; i < Stat.BATTLE_STAT_IDS.Count; i++)
			{
				int battleStatId = Stat.BATTLE_STAT_IDS[i];
				_BATTLE_STAT_BASE_ID = Stat.BATTLE_STAT_ID_TO_BATTLE_STAT_BASE_ID[battleStatId];
				_BATTLE_STAT_PARENT_ID = Stat.BATTLE_STAT_ID_TO_PARENT_STAT_ID[battleStatId];
				_BATTLE_STAT_PARENT_BASE_ID = Stat.PARENT_STAT_ID_TO_PARENT_STAT_BASE_ID[Stat.BATTLE_STAT_ID_TO_PARENT_STAT_ID[battleStatId]];
				_BATTLE_STAT_INC_ID = Stat.BATTLE_STAT_ID_TO_BATTLE_STAT_INC_ID[battleStatId];

				_BATTLE_STAT_BASE = calculatedStat.stats[_BATTLE_STAT_BASE_ID];
				_BATTLE_PARENT_STAT = calculatedStat.stats[_BATTLE_STAT_PARENT_ID];
				_BATTLE_PARENT_STAT_BASE = calculatedStat.stats[_BATTLE_STAT_PARENT_BASE_ID];
				_BATTLE_STAT_INC = calculatedStat.stats[_BATTLE_STAT_INC_ID];

				// Base plus the parent stat's gain over its own base times the increment, plus the
				// mod bonus. For example, base 10, parent 64 against parent base 50, increment 0.5
				// and bonus 3 give 10 + 7 + 3 = 20.
				_RESULT = _BATTLE_STAT_BASE + ((_BATTLE_PARENT_STAT - _BATTLE_PARENT_STAT_BASE) * _BATTLE_STAT_INC + _bsStatIdToModBonus[battleStatId]);

				calculatedStat.stats[battleStatId] = _RESULT;
			}

			// Each value becomes value / log base 1.25 of value / 100, with 1 added for crit
			// bonus. For example, a crit chance of 25 becomes 25 / 14.43 / 100 ≈ 0.0173. At
			// exactly 1 the log is zero and the float division yields infinity.
			calculatedStat.bsCritBonus = calculatedStat.bsCritBonus / Mathf.Log(calculatedStat.bsCritBonus, 1.25f) / 100 + 1;
			calculatedStat.bsCritChance = calculatedStat.bsCritChance / Mathf.Log(calculatedStat.bsCritChance, 1.25f) / 100;
			calculatedStat.bsCooldown = calculatedStat.bsCooldown / Mathf.Log(calculatedStat.bsCooldown, 1.25f) / 100;

			// Multipliers for stats that are not parent stats are applied last, so they scale
			// values already produced by every formula above.
			if (statIdToPercentage != null)
			{
				//Count the bonus from absolute stat bonuses
				foreach (KeyValuePair<uint, float> pair in statIdToPercentage)
				{
					if (!Stat.PARENT_STAT_ID_TO_PARENT_STAT_BASE_ID.ContainsKey((int)pair.Key))
					{
						calculatedStat.stats[pair.Key] *= pair.Value;
					}
				}
			}
		}

		public void UpdateStat(Stat calculatedStat, SoldierConfig soldierConfig, Dictionary<uint, float> statIdToPercentage = null)
		{
			UpdateStatWithoutUpdatingPower(calculatedStat, soldierConfig, statIdToPercentage);
			UpdatePower(calculatedStat);
		}

		public void UpdatePower(Stat calculatedStat)
		{
			// For example, rank 2, gear level 1 and level 10 with damage 30, armor 20 and HP 100
			// give 2000 + 800 + 1000 + (int)280 = 4080.
			power = rank * 1000 + gearLevel * 800 + soldierLevel * 100 + (int)(calculatedStat.bsDmg * 2f + calculatedStat.bsArmor + calculatedStat.bsHp * 2f);
		}

		public bool CanUpgradeModLevel()
		{
			// True only when all MOD_SLOT_COUNT low bits are set. For a count of 4, the mask must
			// equal 15.
			return slotEquipped == ((1 << SoldiersModel.MOD_SLOT_COUNT) -1);
		}

		public void UpgradeModLevel()
		{
			// Every slot bit is cleared so the slots of the new gear level start unequipped.
			gearLevel++;
			slotEquipped = 0;
		}

		public bool IsSlotEquipped(int slot)
		{
			return (slotEquipped & (1 << slot)) != 0;
		}

		/// <summary>
		/// Copies into an existing destination. selectedWeaponIndex and the bonus accumulator keep
		/// the destination's own values.
		/// </summary>
		public static void Copy(SoldierProgression source, SoldierProgression destination)
		{
			destination.soldierId = source.soldierId;
			destination.rank = source.rank;
			destination.soldierLevel = source.soldierLevel;
			destination.unlocked = source.unlocked;
			destination.gearLevel = source.gearLevel;
			destination.xp = source.xp;
			destination.power = source.power;
			destination.slotEquipped = source.slotEquipped;
		}
	}
}
