using System;

namespace CyneTor.Enum
{
	/// <summary>
	/// NONE is 0, so an unset tutorial step reads as NONE.
	/// </summary>
	public enum TutorialEnum
	{
		NONE,
		COLLECTION_LIST,
		MISSION_LIST,
		EVENT_LIST,
		FIGHT_BUTTON,
		ORDER_BUTTON_ONE,
		ORDER_CONFIRMATION,
		SELECT_SOLDIER,
		UPGRADE_SOLDIER,
		GEAR_SLOT_1,
		TRAIN_SOLDIER,
		TRAIN_CONFIRMATION,
		FIND_SOLDIER_BUTTON,
		CAMPAIGN_BUTTON,
		EVENTS_BUTTON,
		COLLECTION_BUTTON,
		REFIL_ENERGY_BUTTON,
		OBJECTIVES_BUTTON,
	}

	/// <summary>
	/// Do not change the value of any of those condition
	/// </summary>
	public enum TutorialTriggerCondition
	{
		Equals = 724654657,
		/// <summary>
		/// The leading zeros are ignored, so this is decimal 1837442, not octal.
		/// </summary>
		Greater = 001837442,
		Minus = 841640704,
	}

	/// <summary>
	/// Do not change the value of any of those triggers
	/// </summary>
	public enum TutorialTriggerTypeEnum : uint
	{
		ApplicationState = 900484722,
		/// <summary>
		/// This value is above int.MaxValue, hence the uint backing type.
		/// </summary>
		PlayerLevel = 2507577163,
		PlayerInventory = 2877300214,
		Wave = 1455553469,
		MissionSelected = 4292982329,
		BattleNarative = 549286747,
		Popup = 1693743968,
		RewardScreen = 3620957333,
		
		OrderAvailable = 3510869694,
	}
}
