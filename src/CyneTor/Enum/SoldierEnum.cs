/*
 * Three small soldier enums: equipment families, upgrade types, and attachment anchors (left hand,
 * right hand, root).
 */
namespace CyneTor.Enum
{
	public enum SoldierStuffFamilyEnum
	{
		EXTRA,
		ACTIVE_ABILITY,
		PASSIVE_ABILITY,
		SHIELD
	}

	public enum SoldierUpgradeTypeEnum
	{
		LEVEL,
		RANK,
		GEAR_SLOT,
		GEAR_GRADE,
		WEAPON
	}

	public enum SoldierAnchorEnum
	{
		HAND_LEFT,
		HAND_RIGHT,
		ROOT
	}
}
