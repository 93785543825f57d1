/*
 * Holds the soldier catalogue as config tables keyed by id. It answers questions about one soldier
 * by chaining lookups: the soldier's config gives the role, sub-role, expertise, faction and tier
 * ids, and these are resolved through layerConfigs or tierIdToTierConfig. Rank pricing builds on
 * that: GetNextRank picks the rank a purchase would reach, and the token and currency cost methods
 * index the tier's tables with it. InitSorting must run after soldierConfigs is filled, because it
 * reads every config to build the name-ordered id list.
 */
using UnityEngine;
using CyneTor.Type;
using CyneTor.Helper;
using System;
using System.Collections.Generic;
using CyneTor.Enum;


namespace CyneTor.Model
{
	public class SoldiersModel : Valmetec.Model.AbstractStateModel
	{
		public Dictionary<uint, SoldierConfig> soldierConfigs = new Dictionary<uint, SoldierConfig> ();
		public Dictionary<int, StatDescripton> statIdToStatDescription;
		public Dictionary<int, WeaponFxConfig> weaponFxConfigs = new Dictionary<int, WeaponFxConfig> ();
		public Dictionary<uint, SoldierLayerConfig> layerConfigs = new Dictionary<uint, SoldierLayerConfig> ();
		public Dictionary<uint, SoldierOverviewConfig> overviewConfigs = new Dictionary<uint, SoldierOverviewConfig> ();
		public Dictionary<uint, uint> subRoleIDToRoleID = new Dictionary<uint, uint> ();

		public List<uint> roleLayerIds = new List<uint> ();
		public List<uint> subRoleLayerIds = new List<uint> ();
		public List<uint> factionLayerIds = new List<uint>();
		public List<uint> expertiseLayerIds = new List<uint> ();
		public List<uint> alignmentLayerIds = new List<uint> ();
		public List<uint> genderLayerIds = new List<uint> ();
		public static readonly int MOD_SLOT_COUNT = 4;

		/// <summary>
		/// Set at construction from the length of ItemIdHelper.TRAINING_MATERIAL_IDS, so it follows
		/// that table's size and not any loaded config.
		/// </summary>
		public int trainingMaterialLevelMax = ItemIdHelper.TRAINING_MATERIAL_IDS.Length;
		public int soldierRankMax;

		public List<int> levelThresholds = new List<int> ();
		public Dictionary<uint, TierConfig> tierIdToTierConfig = new Dictionary<uint, TierConfig> ();

		public List<uint> soldierIdsSortByName;

		private const ulong ROLE_MASK = (ulong)255;
		private const ulong EXPERTISE_MASK = (ulong)268435200;
		private const ulong FACTION_MASK = (ulong)18446744073441116160;

		public SoldiersModel()
		{
		}
		
		/// <summary>
		/// After the base teardown, only soldierConfigs is emptied; the layer, tier and other
		/// tables keep their entries.
		/// </summary>
		public override void Destroy()
		{
			base.Destroy ();
			soldierConfigs.Clear ();
		}

		/// <summary>
		/// Clear this instance soldier configs registry.
		/// </summary>
		public void Clear ()
		{
			// Besides emptying soldierConfigs, this puts the model's state back to Uninitialized;
			// the other tables are left as they are.
			this.soldierConfigs.Clear ();
			this.state = Valmetec.Model.ModelState.Uninitialized;
		}

		/// <summary>
		/// Uses the dictionary indexer, so an unknown id throws KeyNotFoundException rather than
		/// returning null.
		/// </summary>
		public SoldierConfig GetSoldierConfigById(uint id)
		{
			return soldierConfigs[id];
		}
			
		/// <summary>
		/// Two lookups: the soldier's config supplies the role id, which must also exist in
		/// layerConfigs, and either missing key throws. The sub-role, expertise and faction getters
		/// below work the same way.
		/// </summary>
		public SoldierLayerConfig GetSoldierRole (uint soldierID)
		{
			uint roleID = soldierConfigs[soldierID].roleId;
			return layerConfigs[roleID];
		}

		public SoldierLayerConfig GetSoldierSubRole(uint soldierID)
		{
			uint subRoleID = soldierConfigs[soldierID].subRoleId;
			return layerConfigs[subRoleID];
		}
		
		public SoldierLayerConfig GetSoldierExpertise(uint soldierID)
		{
			uint expertiseID = soldierConfigs[soldierID].expertiseId;
			return layerConfigs[expertiseID];
		}
		
		public SoldierLayerConfig GetSoldierFaction(uint soldierID)
		{
			uint factionID = soldierConfigs[soldierID].factionId;
			return layerConfigs[factionID];
		}
		
		public TierConfig GetSoldierTier (uint soldierID)
		{
			return tierIdToTierConfig[soldierConfigs[soldierID].tierId];
		}

		/// <summary>
		/// Gets the next rank.
		/// </summary>
		/// <returns>The next rank.</returns>
		/// <param name="progression">Soldier progression.</param>
		public int GetNextRank(SoldierProgression progression)
		{
			// A locked soldier's next rank is its tier's startRank; an unlocked one moves up by
			// one, so unlocked at rank 3 gives 4.
			return progression.unlocked ? progression.rank + 1 : GetSoldierTier(progression.soldierId).startRank;
		}

		public int GetNextRankTokenCost(SoldierProgression progression){
			int nextLevel = GetNextRank(progression);
			TierConfig tierConfig = GetSoldierTier(progression.soldierId);
			// Costs are indexed by the rank being bought, so an unlocked soldier at rank 3 reads
			// tokens[4]; the tier's table must reach the highest rank that can be bought.
			return tierConfig.tokens[nextLevel];
		}

		public Price GetNextRankCurrencyCost(SoldierProgression progression){
			int nextRank = GetNextRank(progression);
			TierConfig tierConfig = GetSoldierTier(progression.soldierId);
			// Uses the same rank index as the token cost, read from the tier's currency table and
			// wrapped as a soft-currency Price.
			Price price = new Price(ItemTypeEnum.SOFT_CURRENCY, tierConfig.currency[nextRank]);
			return price;
		}
		
		public void InitSorting () {
			// The list is rebuilt from scratch on each call, and NPC soldiers are left out, so it
			// holds only non-NPC soldier ids.
			soldierIdsSortByName = new List<uint> ();
			foreach(SoldierConfig soldierConfig in soldierConfigs.Values) {
				if(!soldierConfig.isNpc){
					soldierIdsSortByName.Add (soldierConfig.id);
				}
            }
			// Ordered by first name through the soldier configs; List.Sort is not stable, so
			// soldiers with the same first name can come out in any relative order.
			soldierIdsSortByName.Sort ((uint s1, uint s2) => {
				return soldierConfigs [s1].firstName.CompareTo (soldierConfigs [s2].firstName);
			});
		}
		public Price GetGearUpgradeCost(int targetGearLevel){
			return new Price(ItemTypeEnum.SOFT_CURRENCY, 0);
		}
	}
}
