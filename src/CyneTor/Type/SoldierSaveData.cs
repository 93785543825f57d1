/*
 * Saved soldier state made of a single health value.
 */
namespace CyneTor.Type
{
    public class SoldierSaveData
    {
        public float health;
    }
}
