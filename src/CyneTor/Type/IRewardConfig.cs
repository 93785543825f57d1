/*
 * Exposes a name and sprite path. GetReward receives a Dispatcher.
 */
namespace CyneTor.Type
{
  using Valmetec.EventDispatcher;
  
  public interface IRewardConfig
  {
    string name { get; }
    string spritePath { get; }

    void GetReward(Dispatcher dispatcher);
  }
}
