// Stand-in for the game server's daily objectives (Achievement_Info's Objective_Define), kept in the player's
// idToObjectiveResponse: an objective counts the player's actions of its Link_ID_CRC (missions won for the
// mission choice link, soldier unlocks, trainings, rank-ups and gear for the soldier collection link) once the
// player's level reaches its Player_Level_Min, up to its Quantity; an objective without a link (the grand
// prize) counts the linked objectives collected, all of them (allObjectiveQuantity) to complete it. A completed
// objective is collected once for its Loot_Table_ID_CRC loot; completedObjectiveQuantity counts those completed
// and not collected.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private const uint MISSION_LINK = 4281868620;
        private const uint SOLDIER_LINK = 2352531636;

        private JArray DailyObjectives()
        {
            return (JArray)GameData(ACHIEVEMENT_INFO)["Objective_Define"];
        }

        private int Goal(JToken objective)
        {
            return (uint)objective["Link_ID_CRC"] == 0 ? DailyObjectives().Count(o => (uint)o["Link_ID_CRC"] != 0) : (int)objective["Quantity"];
        }

        /// <summary>Counts actions of a link toward the daily objectives, then the collected ones toward the grand prize.</summary>
        private void Progress(JObject player, uint link, int count)
        {
            JObject responses = State(player, "idToObjectiveResponse");
            int collected = 0, completed = 0;
            foreach (JObject objective in DailyObjectives().OrderBy(o => (uint)o["Link_ID_CRC"] == 0))
            {
                string id = (string)objective["Obj_ID_CRC"];
                if (!(responses[id] is JObject response)) responses[id] = response = new JObject { { "id", objective["Obj_ID_CRC"] }, { "currentQuantity", 0 }, { "isCollected", false } };
                if ((uint)objective["Link_ID_CRC"] == 0) response["currentQuantity"] = collected;
                else if ((uint)objective["Link_ID_CRC"] == link && (int)player["playerLevel"] >= (int)objective["Player_Level_Min"]) response["currentQuantity"] = Math.Min(Goal(objective), (int)response["currentQuantity"] + count);
                if ((bool)response["isCollected"]) collected++;
                else if ((int)response["currentQuantity"] >= Goal(objective)) completed++;
            }
            player["completedObjectiveQuantity"] = completed;
        }

        private JObject PlayerObjectives(Request request)
        {
            JObject player = Player(request.playerId);
            Progress(player, 0, 0);
            return new JObject { { "idToObjectiveResponse", player["idToObjectiveResponse"].DeepClone() }, { "allObjectiveQuantity", Goal(new JObject { { "Link_ID_CRC", 0 } }) } };
        }

        private JObject CompletionCollect(Request request)
        {
            JObject player = Player(request.playerId);
            Progress(player, 0, 0);
            JObject objective = Row(ACHIEVEMENT_INFO, "Objective_Define", "Obj_ID_CRC", (uint)request.parameters["reference"]);
            JObject response = objective == null ? null : (JObject)player["idToObjectiveResponse"][(string)objective["Obj_ID_CRC"]];
            if (response == null || (bool)response["isCollected"] || (int)response["currentQuantity"] < Goal(objective)) return null;
            response["isCollected"] = true;
            Progress(player, 0, 0);
            Dictionary<uint, int> loots = new Dictionary<uint, int>();
            Roll((uint)objective["Loot_Table_ID_CRC"], true, loots);
            return Reward(player, loots);
        }
    }
}
