using UnityEngine;

namespace CyneTor.Enum
{
	/// <summary>
	/// AtEnd is 0, so an unset checker means the last cell.
	/// </summary>
	public enum PathChecker
	{
		AtEnd,	// Indicated last cell of the path
		AtStart	// Indicated first cell of the path
	}
}
