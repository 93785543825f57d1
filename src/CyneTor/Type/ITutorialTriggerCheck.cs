/*
 * Declares CheckItem and CheckValue, each overloaded for int, float, uint, string and bool and
 * returning bool, so implementers must supply all ten.
 */
namespace CyneTor.Type
{
  public interface ITutorialTriggerCheck
  {
    bool CheckItem(int item);
    bool CheckItem(float item);
    bool CheckItem(uint item);
    bool CheckItem(string item);
    bool CheckItem(bool item);
    bool CheckValue(int value);
    bool CheckValue(float value);
    bool CheckValue(uint value);
    bool CheckValue(string value);
    bool CheckValue(bool value);
  }
}
