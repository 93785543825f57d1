//<summary>Loot table define. Instruction to have a set of LootRewards from missions combat, hubs, etc.</summary>
namespace CyneTor.Helper
{
    /// <summary>
    /// Key strings for loot table data, in two groups: the first for definitions and table fields,
    /// the second under the item list comment. Being const, the values are copied into any calling
    /// assembly at compile time. Callers in other assemblies must be rebuilt after a change.
    /// </summary>
    public class LootTableHelper
    {
        public const string LOOT_TABLE_DEFINE = "Loot_Table_Define";
        public const string LOOT_TABLE_ITEM_LIST = "Loot_Table_Item_List";
        public const string LOOT_CATEGORY_DEFINE = "Loot_Category_Define";

        public const string TABLE_ID_CRC = "Table_ID_CRC";
        public const string TABLE_ID = "Table_ID";
        public const string CATEGORY = "Category";
        public const string DESCRIPTION = "Description";
        /// <summary>
        /// These two values contain a space. ITEM_MIN_REWARD and ITEM_MAX_REWARD use an underscore
        /// instead, so the two pairs are different strings.
        /// </summary>
        public const string ITEM_MIN = "Item Min";
        public const string ITEM_MAX = "Item Max";

        // Loot Table Item List
        public const string FREQUENCY_TYPE = "Frequency_Type";
        public const string TABLE_KEY_CRC = "Table_Key_CRC";
        public const string TABLE_KEY = "Table_Key";
        public const string ROW = "Row";
        public const string ITEM_ID_CRC = "Item_ID_CRC";
        public const string ITEM_ID = "Item_ID";
        public const string ITEM_MIN_REWARD = "Item_Min";
        public const string ITEM_MAX_REWARD = "Item_Max";
        public const string ITEM_CATEGORY = "Item_Category";
        public const string FREQ_VALUE = "Freq_Value";
        public const string DUPLICATE = "Duplicate";
        public const string RARITY = "Rarity";
        public const string SPECIAL = "Special";
        public const string FLEX_DATA = "Flex_Data";
        public const string CATEGORY_ID = "Category_ID";
        public const string FIRST_DROP = "First_Drop";
    }
}
