/*
 * Holds newline and tab strings; EOL is \n on every platform.
 */
namespace CyneTor.Helper
{
    public static class WriterHelper
    {
        public static readonly string EOL = "\n";
        public static readonly string TAB = "\t";
    }
}
