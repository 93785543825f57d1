/*
 * Five styles of badge notification, numbered 0 to 4.
 */
namespace CyneTor.Enum
{
	public enum BadgeNotificationTypeEnum
	{
		CLASSIC,
		ICON,
		ICON_SMALL,
		TEXT,
		HEADER_BUTTON
	}
}
