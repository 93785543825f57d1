/*
 * STOPPED is 0, so a default LoadingStateEnum value is STOPPED.
 */
namespace CyneTor.Type.Enum
{
  public enum LoadingStateEnum
  {
    STOPPED,
    STARTED,
    FAILED
  }
}
