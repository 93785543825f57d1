/*
 * Two separate objective enums; the second adds a chapter kind.
 */
namespace CyneTor.Enum
{
	public enum ObjectiveEnum
	{
		DAILY_OBJECTIVE,
		ACHIEVEMENT,
	}
	
	public enum ObjectiveTypeEnum
	{
		Daily,
		Achievment,
		Chapter,
	}
}
