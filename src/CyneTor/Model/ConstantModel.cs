/*
 * Keeps the flat table of game constants by id and, after FillLists has run, per-module subsets
 * copied from it for health, shield, ability and order logic.
 */
using System.Collections.Generic;
using Valmetec.Model;
using CyneTor.Helper;

namespace CyneTor.Model
{
	public class ConstantModel : AbstractStateModel
	{
		/// <summary>
		/// Must be filled before FillLists runs.
		/// </summary>
		public Dictionary<uint, float> idToConstant = new Dictionary<uint, float>();

		public Dictionary<uint, float> idToHealthModuleConstants = new Dictionary<uint, float>();

		public Dictionary<uint, float> idToShieldModuleConstants = new Dictionary<uint, float>();

		public Dictionary<uint, float> idToAbilityModuleConstants = new Dictionary<uint, float>();

		public Dictionary<uint, float> idToOrderModuleConstants = new Dictionary<uint, float>();

		/// <summary>
		/// Copies each listed constant id from idToConstant into its module dictionary. The reads
		/// use the indexer, so any id missing from idToConstant throws KeyNotFoundException. The
		/// writes use the indexer too, so a repeated call just overwrites the values. Floats are
		/// copied by value, so later edits to idToConstant only reach the module dictionaries when
		/// FillLists is called again.
		/// </summary>
		public void FillLists()
		{
			this.idToHealthModuleConstants[ConstantIdHelper.ARMOR_EFFECT_SCALER] = this.idToConstant[ConstantIdHelper.ARMOR_EFFECT_SCALER];
			this.idToHealthModuleConstants[ConstantIdHelper.AP_MOD_RIGHT] = this.idToConstant[ConstantIdHelper.AP_MOD_RIGHT];
			this.idToHealthModuleConstants[ConstantIdHelper.AP_MOD_LEFT] = this.idToConstant[ConstantIdHelper.AP_MOD_LEFT];
			this.idToHealthModuleConstants[ConstantIdHelper.ARMOR_MAX] = this.idToConstant[ConstantIdHelper.ARMOR_MAX];
			this.idToHealthModuleConstants[ConstantIdHelper.SKILL_ARMOR_MAX] = this.idToConstant[ConstantIdHelper.SKILL_ARMOR_MAX];
			this.idToHealthModuleConstants[ConstantIdHelper.RESISTENCE_EFFECT_SCALER] = this.idToConstant[ConstantIdHelper.RESISTENCE_EFFECT_SCALER];
			this.idToHealthModuleConstants[ConstantIdHelper.PLAYER_MAX_LEVEL] = this.idToConstant[ConstantIdHelper.PLAYER_MAX_LEVEL];
			this.idToShieldModuleConstants[ConstantIdHelper.SHIELD_DURATION] = this.idToConstant[ConstantIdHelper.SHIELD_DURATION];
			this.idToAbilityModuleConstants[ConstantIdHelper.ABILITY_CHANNEL_VALUE] = this.idToConstant[ConstantIdHelper.ABILITY_CHANNEL_VALUE];
			this.idToAbilityModuleConstants[ConstantIdHelper.ABILITY_START_CHARGE_PERCENT] = this.idToConstant[ConstantIdHelper.ABILITY_START_CHARGE_PERCENT];
			this.idToOrderModuleConstants[ConstantIdHelper.ORDER_SPLASH_DURATION] = this.idToConstant[ConstantIdHelper.ORDER_SPLASH_DURATION];
		}
	}
}
