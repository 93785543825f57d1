/*
 * Three kinds of achievement (simple, step and repeat), numbered 0 to 2.
 */
namespace CyneTor.Enum
{
	public enum AchievementTypeEnum
	{
		SIMPLE,
		STEP,
		REPEAT
	}
}
