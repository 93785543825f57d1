/*
 * Three states with implicit values: OPEN is 0, IDLE is 1 and CLOSE is 2.
 */
namespace CyneTor.Tool
{
  public enum UIAnimatorStateEnum
  {
    OPEN,
    IDLE,
    CLOSE,
  }
}
