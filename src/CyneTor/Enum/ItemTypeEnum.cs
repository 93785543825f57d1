using System;

namespace CyneTor.Enum
{
	/// <summary>
	/// Backed by uint with implicit values from 0, so inserting a member renumbers every later one.
	/// </summary>
	public enum ItemTypeEnum : uint
	{
		//CURRENCY
		PVP_CURRENCY,		//pvpCurrency
		SOFT_CURRENCY,		//softCurrency
		HARD_CURRENCY,		//hardCurrency
		SIMULATE_CURRENCY,	//simulateCurrency
		GUILD_CURRENCY,		//guildCurrency

		//GENERIC
		TRAINING_MATERIAL,	//expMaterial
		ENERGY,				//energy
		GUILD_CHALLENGE_TOKEN,	//guild war ticket
		PLAYER_EXPERIENCE,	//playerExperience
		SOLDIER_TOKEN,		//soldierToken

		//Mods
		MOD_PART,
		
		GATCHA,				//gatcha (soldier, mod, gear, ...)

		BONUS,				//bonus
		MOD,				//mod
		WEAPON,				//weapon
		BUNDLE,				//pack

		EVENT				//Time limited or progressive stuffs

	}
}
