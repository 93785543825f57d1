/*
 * UI anchor sides, keyed by fixed unsigned values rather than by position.
 */
using System;

namespace CyneTor.Enum
{
	public enum UIAnchorEnum : uint
	{
		left = 4014071897,
		right = 2124602047,
		bottom = 2498709767,
		top = 1829466327,
		middle = 1315221607,
		none = 2593312701
	}
}
