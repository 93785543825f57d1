// Stand-in for the game server's soldier progression (SoldiersConfig, Soldier_Eco_Info, Item_Info's tokens),
// kept in the player's soldierIdToSoldierProgression. A soldier is unlocked at its tier's first rank (the one
// after its R<n>_Shards columns at 0) and ranked up one rank at a time, each rank for its R<n>_Shards tokens
// and R<n>_SC soft currency. It is trained up to the last level of Soldier_Level_Define: the XP_For_Inc of the
// levels it reaches is given by training materials (their XP in Data/training.json), taken from the player's stock
// from the lowest to the highest (the lowest making up what the stock lacks), at softCurrencyPerXp; the XP
// beyond the level is kept. The pieces of its gear level (mods[gearLevel].slots) are assigned one per slot from
// the player's items once its level reaches the slot's Level_Req; with every slot assigned the gear level rises.
// No soldier is trained past the player's level.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private JObject _training;

        private static JObject Progression(JObject player, uint soldierId)
        {
            return State(player, "soldierIdToSoldierProgression")[soldierId.ToString()] as JObject;
        }

        private JObject Soldier(uint soldierId)
        {
            JObject soldier = Row(SOLDIERS_CONFIG, "soldiers", "id", soldierId);
            return soldier == null || (bool)soldier["npc"] ? null : soldier;
        }

        /// <summary>Pays a rank of the soldier's tier, if the tier has it.</summary>
        private bool PayRank(JObject player, JObject soldier, int rank)
        {
            JObject tier = Row(SOLDIER_ECO_INFO, "Soldier_Rank_Define", "Tier_ID_CRC", (uint)soldier["tierId"]);
            uint token = (uint)Row(ITEM_INFO, "Token_Define", "Soldier_CRC", (uint)soldier["id"])["Item_ID_CRC"];
            return tier["R" + rank + "_Shards"] != null && Pay(player, token, (int)tier["R" + rank + "_Shards"], SOFT, (int)tier["R" + rank + "_SC"]);
        }

        private JObject SoldierUnlock(Request request)
        {
            JObject player = Player(request.playerId);
            uint soldierId = (uint)request.parameters["reference"];
            JObject soldier = Soldier(soldierId);
            if (soldier == null || Progression(player, soldierId) != null) return null;
            JObject tier = Row(SOLDIER_ECO_INFO, "Soldier_Rank_Define", "Tier_ID_CRC", (uint)soldier["tierId"]);
            int rank = 1;
            for (int r = 1; tier["R" + r + "_Shards"] != null; r++)
            {
                if ((int)tier["R" + r + "_Shards"] == 0) rank = r + 1;
            }
            if (!PayRank(player, soldier, rank)) return null;
            State(player, "soldierIdToSoldierProgression")[soldierId.ToString()] = new JObject { { "soldierId", soldierId }, { "soldierLevel", 1 }, { "rank", rank }, { "gearLevel", 0 }, { "xp", 0 }, { "slotEquipped", 0 } };
            Progress(player, SOLDIER_LINK, 1);
            return Common(player);
        }

        private JObject SoldierRankUp(Request request)
        {
            JObject player = Player(request.playerId);
            uint soldierId = (uint)request.parameters["reference"];
            JObject progression = Progression(player, soldierId);
            if (progression == null || !PayRank(player, Soldier(soldierId), (int)progression["rank"] + 1)) return null;
            progression["rank"] = (int)progression["rank"] + 1;
            Progress(player, SOLDIER_LINK, 1);
            return Common(player);
        }

        private int MaxSoldierLevel()
        {
            int max = 0;
            foreach (JObject row in (JArray)GameData(SOLDIER_ECO_INFO)["Soldier_Level_Define"]) max = Math.Max(max, (int)row["Level"]);
            return max;
        }

        /// <summary>What training the soldier to the level takes: the items by id (list) and the XP left (modulo).</summary>
        private JObject Expense(JObject player, JObject progression, int level)
        {
            _training = _training ?? (JObject)ReadData("training.json");
            int need = -(int)progression["xp"], given = 0;
            for (int l = (int)progression["soldierLevel"] + 1; l <= level; l++) need += (int)Row(SOLDIER_ECO_INFO, "Soldier_Level_Define", "Level", (uint)l)["XP_For_Inc"];
            JObject list = new JObject(), materials = (JObject)_training["materialXp"];
            foreach (JProperty material in materials.Properties())
            {
                int xp = (int)material.Value;
                int count = Math.Max(0, Math.Min(Quantity(player, uint.Parse(material.Name)), (need - given + xp - 1) / xp));
                list[material.Name] = count;
                given += count * xp;
            }
            JProperty lowest = (JProperty)materials.First;
            if (given < need)
            {
                int more = (need - given + (int)lowest.Value - 1) / (int)lowest.Value;
                list[lowest.Name] = (int)list[lowest.Name] + more;
                given += more * (int)lowest.Value;
            }
            list[SOFT.ToString()] = given * (int)_training["softCurrencyPerXp"];
            return new JObject { { "list", list }, { "modulo", given - need } };
        }

        private static bool Affordable(JObject player, JObject expense)
        {
            foreach (JProperty item in ((JObject)expense["list"]).Properties())
            {
                if (Quantity(player, uint.Parse(item.Name)) < (int)item.Value) return false;
            }
            return true;
        }

        private JObject PlayerSoldier(Request request)
        {
            JObject player = Player(request.playerId);
            JObject progression = Progression(player, uint.Parse(request.identifier));
            if (progression == null) return null;
            JObject levels = new JObject();
            for (int level = (int)progression["soldierLevel"] + 1; level <= MaxSoldierLevel(); level++) levels[level.ToString()] = Expense(player, progression, level);
            return new JObject { { "soldierReference", progression["soldierId"] }, { "maxLevel", MaxSoldierLevel() }, { "levels", levels } };
        }

        private JObject PlayerSoldiers(Request request)
        {
            JObject player = Player(request.playerId);
            JObject trainable = new JObject();
            foreach (string soldierId in (request.identifier ?? string.Empty).Split('|', StringSplitOptions.RemoveEmptyEntries))
            {
                JObject progression = Progression(player, uint.Parse(soldierId));
                int level = progression == null ? int.MaxValue : (int)progression["soldierLevel"];
                trainable[soldierId] = level < MaxSoldierLevel() && Affordable(player, Expense(player, progression, level + 1));
            }
            return new JObject { { "soldierReference", request.identifier ?? string.Empty }, { "idToTrainable", trainable } };
        }

        private JObject SoldierLevelUp(Request request)
        {
            JObject player = Player(request.playerId);
            JObject progression = Progression(player, (uint)request.parameters["reference"]);
            int level = (int)request.parameters["level"];
            if (progression == null || level <= (int)progression["soldierLevel"] || level > MaxSoldierLevel() || level > (int)player["playerLevel"]) return null;
            JObject expense = Expense(player, progression, level);
            if (!Affordable(player, expense)) return null;
            foreach (JProperty item in ((JObject)expense["list"]).Properties()) AddItem(player, uint.Parse(item.Name), -(int)item.Value);
            progression["soldierLevel"] = level;
            progression["xp"] = expense["modulo"];
            Progress(player, SOLDIER_LINK, 1);
            return Common(player);
        }

        /// <summary>The gear slots of the soldier's gear level.</summary>
        private JArray Slots(JObject progression)
        {
            JArray mods = (JArray)Soldier((uint)progression["soldierId"])["mods"];
            int gearLevel = (int)progression["gearLevel"];
            return gearLevel < mods.Count ? (JArray)mods[gearLevel]["slots"] : new JArray();
        }

        private JObject GearAssign(Request request)
        {
            JObject player = Player(request.playerId);
            JObject progression = Progression(player, (uint)request.parameters["soldierReference"]);
            int slot = (int)request.parameters["slot"] - 1;
            if (progression == null || slot < 0 || slot >= Slots(progression).Count) return null;
            JObject config = (JObject)Slots(progression)[slot];
            int equipped = (int)progression["slotEquipped"];
            uint gearId = (uint)request.parameters["gearReference"];
            if ((uint)config["Gear_Piece_CRC"] != gearId || (equipped & (1 << slot)) != 0 || (int)progression["soldierLevel"] < (int)config["Level_Req"] || !Pay(player, gearId, 1)) return null;
            progression["slotEquipped"] = equipped | (1 << slot);
            Progress(player, SOLDIER_LINK, 1);
            return Common(player);
        }

        private JObject GearSlotLevelUp(Request request)
        {
            JObject player = Player(request.playerId);
            JObject progression = Progression(player, (uint)request.parameters["reference"]);
            if (progression == null || (int)progression["gearLevel"] + 1 >= ((JArray)Soldier((uint)progression["soldierId"])["mods"]).Count) return null;
            if ((int)progression["slotEquipped"] != (1 << Slots(progression).Count) - 1) return null;
            progression["gearLevel"] = (int)progression["gearLevel"] + 1;
            progression["slotEquipped"] = 0;
            Progress(player, SOLDIER_LINK, 1);
            return Common(player);
        }
    }
}
