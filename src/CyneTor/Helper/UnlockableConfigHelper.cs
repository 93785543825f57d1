/*
 * Two root name strings, one with a Player prefix and one with Soldier, plus three field name
 * strings.
 */
namespace CyneTor.Helper
{
  public static class UnlockableConfigHelper
  {
    public const string PLAYER_UNLOCKABLE_CONFIG_ROOT = "Player_Unlock_Define";
    public const string SOLDIER_UNLOCKABLE_CONFIG_ROOT = "Soldier_Unlock_Define";

    public const string UNLOCKABLE = "Unlockable";
    public const string METRIC = "Metric";
    public const string VALUE = "Value";
  }
}
