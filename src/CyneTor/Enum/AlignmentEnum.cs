/*
 * Two alignments: hero (0) and villain (1).
 */
namespace CyneTor.Enum
{
	public enum AlignmentEnum
	{
		HERO,
		VILLAIN
	}
}
