// Stand-in for the game server's daily objectives (Achievement_Info's Objective_Define), kept in the player's
// idToObjectiveResponse: an objective counts the player's actions of its Link_ID_CRC (missions won for the
// mission choice link, soldier unlocks, trainings, rank-ups and gear for the soldier collection link) once the
// player's level reaches its Player_Level_Min, up to its Quantity; the first one (the grand prize) counts the
// other objectives collected, all of them to complete it. A completed objective is collected once for its
// Loot_Table_ID_CRC loot; completedObjectiveQuantity counts those completed and not collected.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private const uint MISSION_LINK = 4281868620;
        private const uint SOLDIER_LINK = 2352531636;

        /// <summary>Counts actions of a link toward the daily objectives and recounts those to collect.</summary>
        private void Progress(JObject player, uint link, int count)
        {
            JArray objectives = (JArray)GameData(ACHIEVEMENT_INFO)["Objective_Define"];
            JObject responses = State(player, "idToObjectiveResponse");
            int collected = 0, completed = 0;
            for (int i = objectives.Count - 1; i >= 0; i--)
            {
                JObject objective = (JObject)objectives[i];
                string id = (string)objective["Obj_ID_CRC"];
                if (!(responses[id] is JObject response)) responses[id] = response = new JObject { { "id", objective["Obj_ID_CRC"] }, { "currentQuantity", 0 }, { "isCollected", false } };
                int quantity = Goal(objectives, i);
                if (i == 0) response["currentQuantity"] = collected;
                else if ((uint)objective["Link_ID_CRC"] == link && (int)player["playerLevel"] >= (int)objective["Player_Level_Min"]) response["currentQuantity"] = Math.Min(quantity, (int)response["currentQuantity"] + count);
                if ((bool)response["isCollected"]) collected++;
                else if ((int)response["currentQuantity"] >= quantity) completed++;
            }
            player["completedObjectiveQuantity"] = completed;
        }

        private JObject PlayerObjectives(Request request)
        {
            JObject player = Player(request.playerId);
            Progress(player, 0, 0);
            return new JObject { { "idToObjectiveResponse", player["idToObjectiveResponse"].DeepClone() }, { "allObjectiveQuantity", ((JArray)GameData(ACHIEVEMENT_INFO)["Objective_Define"]).Count - 1 } };
        }

        private JObject CompletionCollect(Request request)
        {
            JObject player = Player(request.playerId);
            Progress(player, 0, 0);
            JArray objectives = (JArray)GameData(ACHIEVEMENT_INFO)["Objective_Define"];
            JObject objective = Row(ACHIEVEMENT_INFO, "Objective_Define", "Obj_ID_CRC", (uint)request.parameters["reference"]);
            JObject response = objective == null ? null : (JObject)player["idToObjectiveResponse"][(string)objective["Obj_ID_CRC"]];
            if (response == null || (bool)response["isCollected"] || (int)response["currentQuantity"] < Goal(objectives, objectives.IndexOf(objective))) return null;
            response["isCollected"] = true;
            Progress(player, 0, 0);
            Dictionary<uint, int> loots = new Dictionary<uint, int>();
            Roll((uint)objective["Loot_Table_ID_CRC"], true, loots);
            return Reward(player, loots);
        }

        /// <summary>The quantity that completes an objective: the grand prize's is the count of the others.</summary>
        private static int Goal(JArray objectives, int index)
        {
            return index == 0 ? objectives.Count - 1 : (int)objectives[index]["Quantity"];
        }
    }
}
