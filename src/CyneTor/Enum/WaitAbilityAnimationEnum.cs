using System;

namespace CyneTor.Enum
{
	public enum WaitAbilityAnimationEnum
	{
		ACTIVE_START,
		ACTIVE_END,
		PASSIVE_START,
		PASSIVE_END,

		/// <summary>
		/// These four follow the first four, so they start at value 4.
		/// </summary>
		ACTIVE_0,   //specific before
		ACTIVE_1,   //specific before
		PASSIVE_0,  //specific before
		PASSIVE_1   //specific before
	}
}
