/*
 * Metrics an upgrade can be measured against, based on either the player or a soldier.
 */
namespace CyneTor.Enum
{
	public enum UpgradeMetricEnum
	{
		PLAYER_LEVEL,
		PLAYER_LEVEL_VIP,
		SOLDIER_LEVEL,
		SOLDIER_RANK,
		SOLDIER_GRADE
	}
}
