/*
 * Placeholder tokens of the form {:Name} for localized strings, grouped by area. Each is a
 * distinct literal, so a text holding one can have it replaced by a value.
 */
namespace CyneTor.Helper
{
	public static class LocalizationHelper //helper class to centralize every localization replacable string we can create
	{
		//player
		public const string PLAYER_LEVEL = "{:PlayerLevel}";
		public const string COMPLETION_PERCENTAGE = "{:CompletionPercentage}";
		
		//gating
		public const string GATING_CONDITION = "{:GatingCondition}";
		public const string GATING_VALUE = "{:GatingValue}";
		
		
		//soldier
		public const string SOLDIER_LEVEL = "{:SoldierLevel}";
		public const string SOLDIER_RANK = "{:SoldierRank}";
		public const string SOLDIER_GEAR_GRADE = "{:SoldierGearGrade}";
		public const string SOLDIER_GEAR_SLOT = "{:SoldierGearSlot}";
		
		//mission
		public const string REMAINING_ATTEMPTS = "{:RemainingAttempts}";
		public const string TIMER = "{:Timer}";
		
		//store
		public const string QUANTITY = "{:Quantity}";
		public const string ITEM_NAME = "{:ItemName}";
		
		//keep
		public const string GAME_MODE = "{:GameMode}";
		/// <summary>
		/// The closing brace keeps the tokens apart: "{:PlayerOrder}" does not occur inside
		/// "{:PlayerOrderRank}", so replacing one leaves the other intact.
		/// </summary>
		public const string PLAYER_ORDER = "{:PlayerOrder}";
		public const string PLAYER_ORDER_RANK = "{:PlayerOrderRank}";
	}
}
