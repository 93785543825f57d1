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
		/// <summary>
		/// ALL is 7, the literal CampaignHelper tests to mean every objective is done.
		/// </summary>
		ALL = MISSION_COMPLETE | SOLDIERS_ALIVE | FINSIHED_IN_TIME
	}

	/// <summary>The objective flags under the names that the player's initialisation and the battle recap give them
	/// (apart, since the mission screens count the names of MissionObjectiveEnum).</summary>
	public enum ObjectiveFlagEnum
	{
		VICTORY = MissionObjectiveEnum.MISSION_COMPLETE,
		OBJECTIVE1 = MissionObjectiveEnum.SOLDIERS_ALIVE,
		OBJECTIVE2 = MissionObjectiveEnum.FINSIHED_IN_TIME,
		/// <summary>
		/// The later three names are aliases of the first three; for example, BATTLE_ONGOING equals
		/// VICTORY, 1.
		/// </summary>
		BATTLE_ONGOING = MissionObjectiveEnum.MISSION_COMPLETE,
		NO_COMPANIONS_KIA = MissionObjectiveEnum.SOLDIERS_ALIVE,
		BATTLE_UNDER_TIMEOUT = MissionObjectiveEnum.FINSIHED_IN_TIME
	}
}
