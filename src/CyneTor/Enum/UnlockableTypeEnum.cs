/*
 * Unlockable features; NORMAL_CAMPAIGN is 20 while the rest count from 1 to 10, so no two values
 * collide.
 */
namespace CyneTor.Enum
{
	public enum UnlockableTypeEnum
	{
		//MainPhases
		NORMAL_CAMPAIGN = 20,
		HARD_CAMPAIGN = 1,
		PVP,
		GUILD_HUB,
		JOIN_GUILD,
		CREATE_GUILD,
		EVENT_HUB,

        ABILITY_ACTIVE_ONE,
        ABILITY_PASSIVE_ONE,
        TRAIT_ONE,
        ABILITY_LEADER_ONE,
		
	}
}
