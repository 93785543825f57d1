/*
 * Three event enums. EventMetaEnum has only three distinct values, since its last three names
 * alias CLASSIC_PVE.
 */
namespace CyneTor.Enum
{
	public enum EventMetaEnum
	{
		CLASSIC_PVE,
		POINTS,
		POINTS_LEADERBOARD,
		NONE = CLASSIC_PVE,
		MISSIONS = CLASSIC_PVE,
		COMPLETION = CLASSIC_PVE
	}
	
	public enum EventResetTypeEnum
	{
		NONE,
		TIMER,
		HARD_CURRENCY,
		TIMER_AND_HARD_CURRENCY,
		DAILY,
		DAILY_AND_HARD_CURRENCY
	}
	
	public enum EventTypeEnum
	{
		/// <summary>
		/// Each type is a distinct power of two from 1 to 32, so types combine, for example POINTS
		/// | LEADERBOARD is 4 + 8 = 12.
		/// </summary>
		DAILY_FARM = 1,
		GOLDEN_KEY = 1 << 1,
		POINTS = 1 << 2,
		LEADERBOARD = 1 << 3,
		NEW_SOLDIER = 1 << 4,
		SOLDIER_FARM = 1 << 5
	}
}
