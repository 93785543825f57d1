/*
 * Builds a SoldierProgression from one JSON object holding id, level, rank, mod level and an
 * equipped flag, setting every mod slot as equipped when that flag is true.
 */
using CyneTor.Model;
using CyneTor.Type;
using Json.Parser;

namespace CyneTor.Parser
{
    public class SoldierProgressionParser
    {
        public static readonly string ID = "id";
        public static readonly string LEVEL = "level";
        public static readonly string RANK = "rank";
        public static readonly string MOD_LEVEL = "modLevel";
        public static readonly string TOKEN = "token";
        public static readonly string UNLOCKED = "unlocked";
        public static readonly string EQUIPPED = "equipped";

        public SoldierProgressionParser()
        {
        }

        public static SoldierProgression Parse(JSON json)
        {
            SoldierProgression soldierConfig = new SoldierProgression();
            bool equip = json.ToBoolean(EQUIPPED);
            soldierConfig.soldierId = json.ToUInt(ID);
            soldierConfig.soldierLevel = json.ToInt(LEVEL);
            soldierConfig.rank = json.ToInt(RANK);
            soldierConfig.gearLevel = json.ToInt(MOD_LEVEL);
            if (equip)
            {
                // Sets the low MOD_SLOT_COUNT bits; with a slot count of 4 the mask is 15. When
                // the flag is false, slotEquipped keeps its default.
                soldierConfig.slotEquipped = (1 << SoldiersModel.MOD_SLOT_COUNT) - 1; //mask of all equipped
            }
            return soldierConfig;
        }
    }
}
