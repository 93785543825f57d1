/*
 * Key names for placement fields. ROTATION's value is spelled localEuleurAngles.
 */
namespace CyneTor.Helper
{
    //<summary>Placement info helper</summary>
    public class PlacementInfoHelper
    {
        public static readonly string HALO_NAME = "haloName";
        public static readonly string PARENT_PATH = "parentPath";
        public static readonly string POSITION = "localPosition";
        public static readonly string ROTATION = "localEuleurAngles";
        public static readonly string SCALE = "localScale";
    }
}
