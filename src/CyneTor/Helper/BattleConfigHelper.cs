/*
 * Holds key names for battle config entries, plus a parser for the numeric prefix of a battle name
 * reference.
 */
namespace CyneTor.Helper
{
    using System.Text.RegularExpressions;

    public static class BattleConfigHelper
    {
        public static readonly string ROOT              = "battles";
        public static readonly string ID                = "id";
        public static readonly string NAME              = "name";
        public static readonly string TEMPLATE_SCENE_NAME = "template";
        public static readonly string WAVES             = "waves";
        public static readonly string POWER             = "power";

        /// <summary>
        /// An empty string gives 0; otherwise the leading run of digits is parsed, so "12_Boss"
        /// gives 12. A name without leading digits makes int.Parse throw FormatException.
        /// </summary>
        public static int ConvertNameReferenceToId(string name)
        {
            if (string.CompareOrdinal(name, string.Empty) == 0)
            {
                return 0;
            }

            Regex regex = new Regex("^([0-9]*)");
            return int.Parse(regex.Match(name).Value);
        }
    }
}
