/*
 * Anything that can report its item id as a uint.
 */
namespace CyneTor.Type
{
  public interface IItemId
  {
    uint GetItemId();
  }
}
