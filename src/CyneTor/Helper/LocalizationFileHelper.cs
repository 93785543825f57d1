/*
 * String constants giving localization file paths in Folder/Name form, one for each content area
 * such as achievements, soldiers, items, UI and tutorial. Because they are const, each value is
 * copied into callers when they compile, so a changed path reaches only callers that are rebuilt.
 */
using CyneTor.Enum;

namespace CyneTor.Helper
{
	public static class LocalizationFileHelper
	{
		public const string ACHIEVEMENT_INFO = "Achivement/Info";
		public const string ARENA_INFO = "Arena/Info";
	    public const string COMBAT_STAT = "Combat/Stat";
        public const string ITEM_INFO = "Item/Info";
        public const string SOLDIER_ABILITIES = "Soldier/Abilities";
        public const string SOLDIER_INFO = "Soldier/Info";
        public const string UI_FIRST_TIME_LAUNCH = "UI/FirstTimeLaunch";
        public const string UI_GENERIC = "UI/Generic";
        public const string PLAYER_ECO_INFO = "Player/Eco_Info";
        public const string TUTORIAL_INFO = "Tutorial/Info";
	}
}
