/*
 * Named loadout that binds a soldier progression to a map from stat id to a multiplier, which
 * SoldierProgression multiplies into the matching stats.
 */
using System.Collections.Generic;

namespace CyneTor.Type
{
	public class SoldierLoadoutConfig
	{
		public int id = int.MinValue;
		public string name = string.Empty;
		public SoldierProgression soldierProgression;
		public Dictionary<uint, float> statIdToPercentage = new Dictionary<uint, float>();

		/// <summary>
		/// Keeps references to the given progression and dictionary, so later changes to either are
		/// visible through this loadout.
		/// </summary>
		public SoldierLoadoutConfig(int id, string name, SoldierProgression soldierProgression, Dictionary<uint, float> statIdToPercentage)
		{
			this.id = id;
			this.name = name;
			this.soldierProgression = soldierProgression;
			this.statIdToPercentage = statIdToPercentage;
		}

		/// <summary>
		/// Builds a fresh progression and a fresh dictionary, so edits to the copy do not reach
		/// other. Only soldierId, rank, soldierLevel, gearLevel and selectedWeaponIndex are carried
		/// over. xp, slotEquipped, unlocked and power take their defaults.
		/// </summary>
		public SoldierLoadoutConfig(SoldierLoadoutConfig other)
		{
			id = other.id;
			name = other.name;
			soldierProgression = new SoldierProgression{ soldierId = other.soldierProgression.soldierId, rank = other.soldierProgression.rank, soldierLevel = other.soldierProgression.soldierLevel, gearLevel = other.soldierProgression.gearLevel, selectedWeaponIndex = other.soldierProgression.selectedWeaponIndex};

			statIdToPercentage = new Dictionary<uint, float>();
			foreach (var pair in other.statIdToPercentage)
			{
				statIdToPercentage.Add(pair.Key, pair.Value);
			}
		}
	}
}
