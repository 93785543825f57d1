using System;

namespace CyneTor.Enum
{
	public enum MissionTypeEnum
	{
		NORMAL,
		HARD
	}

	public enum MissionObjectiveEnum
	{
		MISSION_COMPLETE = 1,
		SOLDIERS_ALIVE = 1 << 1,
		FINSIHED_IN_TIME = 1 << 2,
		ALL = MISSION_COMPLETE | SOLDIERS_ALIVE | FINSIHED_IN_TIME
	}
}
