//<summary>Enum helper for keywords</summary>
namespace CyneTor.Helper
{
    /// <summary>
    /// Text fragments: a slash separator, a rank prefix, a spaced ampersand, and plus and percent
    /// signs.
    /// </summary>
    public static class KeywordHelper
    {
        public static readonly string SEPARATOR = "/";
        public static readonly string RANK_PREFIX = "#";
        public static readonly string AND = " & ";
        public static readonly string PLUS = "+";
        public static readonly string PERCENT = "%";
    }
}
