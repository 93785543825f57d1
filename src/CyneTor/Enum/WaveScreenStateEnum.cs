/*
 * States of the wave screen: shown, hidden, fading either way, or waiting for the fight to end.
 */
using System;

namespace CyneTor.Enum
{
	public enum WaveScreenStateEnum
	{
		SHOWN,
		HIDDEN,
		FADING_IN,
		FADING_OUT,
		WAIT_FOR_FIGHT_END
	}
}
