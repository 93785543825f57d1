/*
 * Filter by duplicability: all, only duplicable, or only not duplicable.
 */
namespace CyneTor.Enum
{
	public enum DuplicableEnum
	{
		ALL,
		DUPLICABLE,
		NOT_DUPLICABLE
	}
}
