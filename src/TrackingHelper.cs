/// <summary>
/// Names of tracking events, kept as constants so every caller uses the same string for an event.
/// Two naming schemes sit side by side: dotted lower-case names such as game.start or player.iap,
/// and upper-case names such as BATTLE_PVE_START, which equal their own constant names. Battle
/// events come in start and end pairs for PVE and PVP, and the mobile session comes in a start and
/// stop pair. Because they are const strings, their values are compiled into each caller, so a
/// changed value reaches only callers that are rebuilt.
/// </summary>
public static class TrackingHelper
{
	//trackingConst
	public const string GAME_START = "game.start";
	public const string PLAYER_START = "player.start";
	public const string CUSTOM_MOBILE_START = "mobile.start";
	public const string CUSTOM_MOBILE_STOP = "mobile.stop";
	public const string CUSTOM_PLAYER_IAP = "player.iap";
	public const string CUSTOM_PLAYER_INFO = "player.info";
	public const string CUSTOM_GAME_CONSENTPOPUP_DISPLAY = "game.consentpopup_display";
	public const string CUSTOM_GAME_CONSENTPOPUP = "game.consentpopup";
	public const string CUSTOM_PLAYER_AUTHENTICATION = "player.authentication";
	public const string CUSTOM_GAME_CRASH = "game.crash";
	public const string CUSTOM_PLAYER_CONTENTDOWNLOAD = "player.contentDownload";
	public const string CUSTOM_PLAYER_MODE = "player.mode";
	public const string CUSTOM_GAME_CS = "game.cs";
	public const string CUSTOM_GAME_CP = "game.cp";
	public const string PLAYER_STATE_UPDATE = "PLAYER_STATE_UPDATE";
	public const string PLAYER_ECO_STATE_UPDATE = "PLAYER_ECO_STATE_UPDATE";
	public const string SOLDIER_STATE_UPDATE = "SOLDIER_STATE_UPDATE";
	public const string BATTLE_PVE_START = "BATTLE_PVE_START";
	public const string BATTLE_PVE_END = "BATTLE_PVE_END";
	public const string BATTLE_PVP_START = "BATTLE_PVP_START";
	public const string BATTLE_PVP_END = "BATTLE_PVP_END";
	public const string PROFILE_UPDATE = "PROFILE_UPDATE";
	public const string ECO_CURRENCY = "ECO_CURRENCY";
	public const string ECO_ITEM = "ECO_ITEM";
	public const string UI_SCENE = "UI_SCENE";
	public const string GUILD_CREATE = "GUILD_CREATE";
	public const string GUILD_UPDATE = "GUILD_UPDATE";
	public const string STORE_EXIT = "STORE_EXIT";
	public const string STORE_OFFER_VIEW = "STORE_OFFER_VIEW";
	public const string BATTLE_SIM = "BATTLE_SIM";
	public const string MOTD_EXIT = "MOTD_EXIT";
	public const string CONTEXT_OFFER_EXIT = "CONTEXT_OFFER_EXIT";
	public const string BLACK_MARKET = "BLACK_MARKET";
	public const string NEW_SOLDIER_POPUP = "NEW_SOLDIER_POPUP";
	public const string REWARD_GACHA_UPGRADE = "REWARD_GACHA_UPGRADE";
	public const string ORDER_UPDATE = "ORDER_UPDATE";
	public const string SETTING_UPDATE = "SETTING_UPDATE";
	public const string ACHIEVEMENT_STATE = "ACHIEVEMENT_STATE";
	public const string DAILY_ACTIVITIES = "DAILY_ACTIVITIES";
	public const string INGAME_QUESTION = "INGAME_QUESTION";
	public const string GAME_RATING = "GAME_RATING";
}
