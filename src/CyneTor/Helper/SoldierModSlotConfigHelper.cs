/*
 * Names the sections and fields read for gear slots, gear stat increases, weapon mod parts and
 * equipped or free state; there is no logic here.
 */
namespace CyneTor.Helper
{
    public static class SoldierModSlotConfigHelper
    {
        public static readonly string SOLDIER_GEAR_ROOT = "Soldier_Gear_Slot";
        public static readonly string SOLDIER_GEAR_STAT_ROOT = "Soldier_Gear_Stat_Inc";

        /// <summary>
        /// These fields are static readonly rather than const, so they can't serve as switch case
        /// labels; compare them with string equality instead.
        /// </summary>
        public static readonly string GEAR_SLOT = "Slot";
        public static readonly string GEAR_LEVEL = "Grade";
        public static readonly string GEAR_LEVEL_REQ = "Level_Req";
        public static readonly string GEAR_PIECE_CRC = "Gear_Piece_CRC";
        public static readonly string GEAR_PIECE = "Gear_Piece";

        public static readonly string PART_INDEX = "wp_mod_part_index";
        public static readonly string PART_QUANTITY = "wp_mod_part_quantity";

        public static readonly string BUFF_STAT_INDEX = "Stat_ID";
        public static readonly string BUFF_STAT_VALUE = "Stat_Value";

        public static readonly string PARTS = "parts";

        public static readonly string EQUIPPED = "equipped";
        public static readonly string FREE = "free";
    }
}
