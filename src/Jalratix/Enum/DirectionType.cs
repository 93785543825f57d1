/*
 * Eight compass directions, plus NONE for no direction.
 */
namespace Jalratix.Enum
{
	public enum DirectionType
	{
		NONE,
		TOP,
		TOP_RIGHT,
		RIGHT,
		BOTTOM_RIGHT,
		BOTTOM,
		BOTTOM_LEFT,
		LEFT,
		TOP_LEFT
	}
}
