/*
 * Holds three key strings for constant definitions; the empty constructor adds nothing, so only
 * the static fields are of use.
 */
namespace CyneTor.Helper
{
    public class ConstantHelper
    {
        public static readonly string CONSTANT_DEFINE       = "Constant_Define";
        public static readonly string VARIABLE_CRC          = "Variable_CRC";
        public static readonly string VALUE                 = "Value";

        public ConstantHelper()
        {
        }
    }
}
