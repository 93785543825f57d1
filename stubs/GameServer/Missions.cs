// Stand-in for the game server's campaign (PvE_Converter): a mission is prepared by paying its entry price in
// energy with unlocked soldiers, played once prepared (a victory drops its First_Reward_CRC loot table, first
// drops the first time, and is counted in the player's missionIdToObjectives and daily completions) and, once
// won, simulated a number of times for the entry and simulation prices. A mission is open when the player's
// level reaches its chapter's and the mission before it in the chapter is won; a hard mission is won at most
// MISSION_HARD_COMPLETION_LIMIT times a day. A chapter whose missions are all won gives its Completion_Reward_CRC
// loot once; hard currency buys PVE_ENERGY_BUY_AMOUNT energy at PVE_ENERGY_COST each; find item lists the
// missions, events and daily objectives whose loot holds an item. A victory keeps the objectives that the game
// counts (MissionObjectiveEnum): won, no soldier dead (soldierDead), within Objective_Timer_Value (secondSpent).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private const string OBJECTIVES = "missionIdToObjectives";
        private const string DAILY_COMPLETION = "missionIdToDailyCompletion";
        private const string DAILY_TRY = "missionIdToDailyTry";

        private JObject Mission(uint missionId)
        {
            return Row(PVE_CONVERTER, "PvE_Mission_Converter", "Mission_ID_CRC", missionId);
        }

        private JObject Chapter(uint chapterId)
        {
            return Row(PVE_CONVERTER, "PvE_Chapter_Converter", "Chapter_ID_CRC", chapterId);
        }

        private static int Count(JObject player, string state, uint missionId)
        {
            return (int?)State(player, state)[missionId.ToString()] ?? 0;
        }

        private static void Increase(JObject player, string state, uint missionId, int number)
        {
            State(player, state)[missionId.ToString()] = Count(player, state, missionId) + number;
        }

        private static bool Won(JObject player, uint missionId)
        {
            return (Count(player, OBJECTIVES, missionId) & 1) != 0;
        }

        private bool IsOpen(JObject player, JObject mission)
        {
            JObject chapter = Chapter((uint)mission["Chapter_CRC"]);
            List<JObject> missions = Rows(PVE_CONVERTER, "PvE_Mission_Converter", "Chapter_CRC", (uint)mission["Chapter_CRC"]);
            int index = missions.FindIndex(m => (uint)m["Mission_ID_CRC"] == (uint)mission["Mission_ID_CRC"]);
            return (int)player["playerLevel"] >= (int)chapter["Level_Needed"] && (index == 0 || Won(player, (uint)missions[index - 1]["Mission_ID_CRC"]));
        }

        private int DailyLimit(JObject mission)
        {
            return (string)Chapter((uint)mission["Chapter_CRC"])["Chapter_Difficulty"] == "HARD" ? (int)Constant(3336206318) : int.MaxValue;
        }

        private JObject MissionPrepare(Request request)
        {
            JObject player = Player(request.playerId);
            uint missionId = (uint)request.parameters["reference"];
            JObject mission = Mission(missionId);
            if (mission == null || !IsOpen(player, mission) || Count(player, DAILY_COMPLETION, missionId) >= DailyLimit(mission)) return null;
            return Prepare(player, request, missionId, ENERGY, (int)mission["Entry_Price"]);
        }

        private JObject MissionPlay(Request request)
        {
            uint missionId = (uint)request.parameters["reference"];
            JObject mission = Mission(missionId);
            return mission == null ? null : Play(Player(request.playerId), missionId, (uint)mission["First_Reward_CRC"], request, (float)mission["Objective_Timer_Value"]);
        }

        private JObject MissionSimulate(Request request)
        {
            JObject player = Player(request.playerId);
            uint missionId = (uint)request.parameters["reference"];
            int number = (int)request.parameters["number"];
            JObject mission = Mission(missionId);
            if (mission == null || Count(player, DAILY_COMPLETION, missionId) + number > DailyLimit(mission)) return null;
            return Simulate(player, missionId, (uint)mission["First_Reward_CRC"], number, ENERGY, (int)mission["Entry_Price"], SIMULATE, (int)mission["Simulation_Cost"]);
        }

        /// <summary>Pays the entry price of a team of unlocked soldiers and keeps the mission until it is played.</summary>
        private JObject Prepare(JObject player, Request request, uint missionId, uint priceId, int price)
        {
            foreach (JToken soldierId in (JArray)request.parameters["soldiers"])
            {
                if (Progression(player, (uint)soldierId) == null) return null;
            }
            if (!Pay(player, priceId, price)) return null;
            player["preparedMission"] = missionId;
            return Common(player);
        }

        private JObject Play(JObject player, uint missionId, uint tableId, Request request, float objectiveTime)
        {
            if ((uint?)player["preparedMission"] != missionId) return null;
            player.Remove("preparedMission");
            Dictionary<uint, int> loots = new Dictionary<uint, int>();
            if ((bool)request.parameters["completed"])
            {
                Roll(tableId, !Won(player, missionId), loots);
                Win(player, missionId, 1, ((int)request.parameters["soldierDead"] == 0 ? 2 : 0) | ((float)request.parameters["secondSpent"] <= objectiveTime ? 4 : 0));
            }
            return Reward(player, loots);
        }

        private JObject Simulate(JObject player, uint missionId, uint tableId, int number, uint entryId, int entry, uint simulationId, int simulation)
        {
            if (number < 1 || !Won(player, missionId) || !Pay(player, entryId, entry * number, simulationId, simulation * number)) return null;
            Dictionary<uint, int> loots = new Dictionary<uint, int>();
            for (int i = 0; i < number; i++) Roll(tableId, false, loots);
            Win(player, missionId, number);
            return Reward(player, loots);
        }

        private void Win(JObject player, uint missionId, int times, int objectives = 0)
        {
            State(player, OBJECTIVES)[missionId.ToString()] = Count(player, OBJECTIVES, missionId) | 1 | objectives;
            Increase(player, DAILY_COMPLETION, missionId, times);
            Progress(player, MISSION_LINK, times);
        }

        private JObject ChapterCollect(Request request)
        {
            JObject player = Player(request.playerId);
            uint chapterId = (uint)request.parameters["reference"];
            JObject chapter = Chapter(chapterId);
            if (!(player["chapterIdRewarded"] is JArray rewarded)) player["chapterIdRewarded"] = rewarded = new JArray();
            if (chapter == null || rewarded.ToObject<List<uint>>().Contains(chapterId)) return null;
            foreach (JObject mission in Rows(PVE_CONVERTER, "PvE_Mission_Converter", "Chapter_CRC", chapterId))
            {
                if (!Won(player, (uint)mission["Mission_ID_CRC"])) return null;
            }
            rewarded.Add(chapterId);
            Dictionary<uint, int> loots = new Dictionary<uint, int>();
            Roll((uint)chapter["Completion_Reward_CRC"], true, loots);
            return Reward(player, loots);
        }

        private JObject HardEnergy(Request request)
        {
            JObject player = Player(request.playerId);
            int gain = (int)Constant(1790334950);
            if (!Pay(player, HARD, (int)(gain * Constant(806186483)))) return null;
            AddItem(player, ENERGY, gain);
            return Common(player);
        }

        private JObject ItemStock(Request request)
        {
            return new JObject { { "itemIdToQuantity", State(Player(request.playerId), "itemIdToQuantity").DeepClone() } };
        }

        private JObject FindItem(Request request)
        {
            uint itemId = uint.Parse(request.identifier);
            JArray missions = new JArray(), events = new JArray(), objectives = new JArray();
            foreach (JObject mission in (JArray)GameData(PVE_CONVERTER)["PvE_Mission_Converter"])
            {
                Found(missions, (uint)mission["Mission_ID_CRC"], (uint)mission["First_Reward_CRC"], itemId);
            }
            JObject eventModel = Events(Player(request.playerId));
            foreach (JProperty config in ((JObject)eventModel["idToEventConfig"]).Properties())
            {
                foreach (JToken missionId in (JArray)config.Value["missionIds"])
                {
                    if (Found(events, uint.Parse(config.Name), (uint)eventModel["idToMissionConfig"][(string)missionId]["rewardId"], itemId)) break;
                }
            }
            foreach (JObject objective in (JArray)GameData(ACHIEVEMENT_INFO)["Objective_Define"])
            {
                Found(objectives, (uint)objective["Obj_ID_CRC"], (uint)objective["Loot_Table_ID_CRC"], itemId);
            }
            return new JObject { { "reference", itemId }, { "missions", missions }, { "events", events }, { "objectives", objectives } };
        }

        /// <summary>Lists the id with the drops of its loot table if the item is among them.</summary>
        private bool Found(JArray found, uint id, uint tableId, uint itemId)
        {
            List<JObject> rewards = Rewards(tableId);
            if (!rewards.Exists(reward => (uint)reward["Item_ID_CRC"] == itemId)) return false;
            JArray items = new JArray();
            foreach (JObject reward in rewards)
            {
                items.Add(new JObject { { "id", reward["Item_ID_CRC"] }, { "minDropCount", reward["Item_Min"] }, { "maxDropCount", reward["Item_Max"] } });
            }
            found.Add(new JObject { { "id", id }, { "items", items } });
            return true;
        }
    }
}
