/*
 * Arena identifiers numbered from 0, where 0 stands for no arena.
 */
namespace CyneTor.Enum
{
	public enum ArenaEnum
	{
		NONE, // DEFAULT
		WAREHOUSE,
		NEW_YORK,
		GUANTANAMO,
		CHURCH,
	}
}
