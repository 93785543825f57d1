/*
 * Turns a list of JSON ability entries into AbilityConfig objects. Parse walks the list and calls
 * ParseAbility on each entry with the optional fields turned on. An entry that throws is logged
 * and left out, so the result can be shorter than the input. A null list yields an empty result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CyneTor.Type;
using Json.Parser;
using CyneTor.Helper;
using CyneTor.Enum;

namespace CyneTor.Parser
{
	public static class AbilityConfigParser
	{

		/// <summary>
		/// Parse the specified serializedAbilites and return the parsed ability configs.
		/// </summary>
		/// <returns>The parse.</returns>
		/// <param name="serializedAbilites">Serialized abilites.</param>
		public static List<AbilityConfig> Parse(List<JSON> serializedAbilites)
		{
			List<AbilityConfig> abilitesConfigs = new List<AbilityConfig>();
			
			if(serializedAbilites != null )
			{
				int count = serializedAbilites.Count;

				// Each entry is parsed in its own try block, so one bad entry does not stop the
				// rest.
				for (int i = 0; i < count; i++) {
					try {
						AbilityConfig config = ParseAbility(serializedAbilites[i],true);
						abilitesConfigs.Add(config);
					} catch (Exception exception) {
						Debug.LogException(exception);
					}
				} 
			}

			return abilitesConfigs;
		}

		/// <summary>
		/// Parses the serialized abilities.
		/// </summary>
		/// <returns>The serialized abilities.</returns>
		/// <param name="json">Serialized abilities.</param>
		/// <param name="fully">If set to <c>true</c> fully.</param>
		private static AbilityConfig ParseAbility(JSON json, bool fully)
		{
			// Id, duration, usage limit, name, description and icon path are always read; the
			// remaining fields are read only when fully is true.
			AbilityConfig abilityConfig = new AbilityConfig ();

			abilityConfig.abilityId = json.ToUInt (AbilityConfigHelper.ABILITY_KEY_CRC);
			abilityConfig.abilityDuration = json.ToFloat (AbilityConfigHelper.ABILITY_DURATION);
			abilityConfig.usageLimit = json.ToInt (AbilityConfigHelper.ABILITY_USAGE_LIMIT);
			
			abilityConfig.name = json.ToString (AbilityConfigHelper.ABILITY_NAME);
			abilityConfig.description = json.ToString (AbilityConfigHelper.ABILITY_DESCRIPTION);
			abilityConfig.spritePath = json.ToString (AbilityConfigHelper.ABILITY_ICON);

			//optional fields		
			if (fully) {
				Color color;
				// A color string that TryParseHtmlString rejects falls back to white instead of
				// failing the entry.
				if (!ColorUtility.TryParseHtmlString (json.ToString (AbilityConfigHelper.COLOR), out color)) {
					color = Color.white;
				}
				abilityConfig.color = color;
				// The integer is cast straight to AbilityModeEnum, so a value with no matching
				// member is kept as is rather than rejected.
				abilityConfig.mode = (AbilityModeEnum)json.ToInt (AbilityConfigHelper.MODE);
				abilityConfig.tag = json.ToString (AbilityConfigHelper.TAG);
				abilityConfig.btName = json.ToString (AbilityConfigHelper.BT_NAME);
				abilityConfig.cooldownDuration = json.ToFloat (AbilityConfigHelper.ABILITY_COOLDOWN);
			}

			return abilityConfig;
		}
	}
}
