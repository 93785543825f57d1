/*
 * Order kinds stored as uint with explicit values 1, 2, 3, 5 and 7, so 0, 4 and 6 have no name.
 */
namespace CyneTor.Type
{
  public enum OrderEnum : uint
  {
    FOCUS_FIRE = 1,
    HOLD = 2,
    AGAIN = 3,
    AIR_STRIKE = 5,
    COMBAT_AID = 7,
  }
}
