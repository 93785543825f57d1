/*
 * Scope relative to the owner: indifferent (0), only the owner, or everyone but the owner.
 */
namespace CyneTor.Enum
{
	public enum OwnerScopeEnum
	{
		INDIFFERENT = 0,
		ONLY_OWNER,
		EXCLUDE_OWNER
	}
}
