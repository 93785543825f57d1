/*
 * States a button can show; Success is another name for NORMAL (0).
 */
namespace CyneTor.Enum
{
	public enum ButtonStateEnum
	{
		NORMAL,
		LOCK,
		DISABLED,
		CALL_TO_ACTION,
		SELECTED,
		COMPLETED,
		NOT_ENOUGH,
		COOLDOWN,
		SOON,
		HIGHLIGHT,
		REFRESH,
		BAD_ACTION,
		Success = NORMAL,
	}
}
