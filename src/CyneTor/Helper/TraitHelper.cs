/*
 * Holds three fixed numeric ids, one trigger type and two target types.
 */
namespace CyneTor.Helper
{
    public class TraitHelper
    {
        public static readonly uint TRIGGER_TYPE_IN_SQUAD_ALLY = 1024337940;
        public static readonly uint TARGET_TYPE_OWNER = 161603261;
        public static readonly uint TARGET_TYPE_ALL = 3447592058;
    }
}
