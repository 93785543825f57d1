namespace CyneTor.Type.Enum
{
  /// <summary>
  /// Application states
  /// </summary>
  public enum ApplicationStateEnum
  {
    //Status and general
    FIRST_TIME_LAUNCH,
    NETWORK_CONNECTION,

    //Screens
    HUB,
    SOLDIER_COLLECTION,
    SOLDIER_SHEET,
    SOLDIER_SHEET_ACTIVATE_POPUP,
    PICK_TEAM_ORDER_CAMPAIGN,
    PICK_TEAM_ORDER_EVENT,
    BATTLE,

    EVENT_CHOICE,
    PVE_MISSION_CHOICE,
    EVENT_MISSION_CHOICE,
    FIND_ITEM,
    PLAYER_LEVEL_UP,

    REWARD_BATTLE_PVE,
    REWARD_SIMULATION,
    
    STORE,
    STORE_CONTENT,
    OBJECTIVE,
    SETTINGS,
  }
}
