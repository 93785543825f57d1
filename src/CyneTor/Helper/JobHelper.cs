/*
 * Fixed labels for the three job kinds and for soldier, referee and deployed, kept as plain
 * strings.
 */
namespace CyneTor.Helper
{
    //<summary>Enum helper for job</summary>
    public static class JobHelper
    {
        public static readonly string DPS_LABEL = "Dps";
        public static readonly string HEAL_LABEL = "Healer";
        public static readonly string TANK_LABEL = "Tank";
        public static readonly string SOLDIER = "Soldier";
        public static readonly string REFEREE = "Referee";
        public static readonly string DEPLOYED = "Deployed";
    }
}
