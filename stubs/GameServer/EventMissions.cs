// Stand-in for the game server's event missions (the events of Events.cs): an event mission is open while its
// event runs (startingTime..closingTime), to players of the event's level, when the mission before it in the
// event is won and the day's tries and completions stay within the event's limits (0: none); it is prepared,
// played and simulated as a campaign mission is, for its own prices and its rewardId loot table, each try
// counted in missionIdToDailyTry.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private JObject PlayerEvents(Request request)
        {
            return Events(Player(request.playerId));
        }

        /// <summary>The event mission of the request if the player may play it number times more.</summary>
        private JObject EventMission(JObject player, Request request, int number)
        {
            JObject events = Events(player);
            uint missionId = (uint)request.parameters["missionId"];
            JObject config = events["idToEventConfig"][(string)request.parameters["eventId"]] as JObject;
            JObject mission = events["idToMissionConfig"][missionId.ToString()] as JObject;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (config == null || mission == null || (uint)mission["eventId"] != (uint)config["eventId"]) return null;
            if (now < (long)config["startingTime"] || now >= (long)config["closingTime"] || (int)player["playerLevel"] < (int)config["levelRequired"]) return null;
            JArray missionIds = (JArray)config["missionIds"];
            int index = Array.IndexOf(missionIds.ToObject<uint[]>(), missionId);
            if (index > 0 && !Won(player, (uint)missionIds[index - 1])) return null;
            int tryLimit = (int)config["tryLimit"], completionLimit = (int)config["completionLimit"];
            if (tryLimit > 0 && Count(player, DAILY_TRY, missionId) + number > tryLimit) return null;
            if (completionLimit > 0 && Count(player, DAILY_COMPLETION, missionId) + number > completionLimit) return null;
            mission["isSimulationAllowed"] = config["isSimulationAllowed"];
            return mission;
        }

        private JObject EventPrepare(Request request)
        {
            JObject player = Player(request.playerId);
            JObject mission = EventMission(player, request, 1);
            JObject answer = mission == null ? null : Prepare(player, request, (uint)mission["missionId"], (uint)mission["entryPrice"]["itemId"], (int)mission["entryPrice"]["amount"]);
            if (answer != null) Increase(player, DAILY_TRY, (uint)mission["missionId"], 1);
            return answer;
        }

        private JObject EventPlay(Request request)
        {
            JObject player = Player(request.playerId);
            JObject mission = Events(player)["idToMissionConfig"][(string)request.parameters["missionId"]] as JObject;
            return mission == null ? null : Play(player, (uint)mission["missionId"], (uint)mission["rewardId"], request, (float)mission["objectiveTimeOut"]);
        }

        private JObject EventSimulate(Request request)
        {
            JObject player = Player(request.playerId);
            int number = (int)request.parameters["number"];
            JObject mission = EventMission(player, request, number);
            if (mission == null || !(bool)mission["isSimulationAllowed"]) return null;
            JObject answer = Simulate(player, (uint)mission["missionId"], (uint)mission["rewardId"], number, (uint)mission["entryPrice"]["itemId"], (int)mission["entryPrice"]["amount"], (uint)mission["simulationPrice"]["itemId"], (int)mission["simulationPrice"]["amount"]);
            if (answer != null) Increase(player, DAILY_TRY, (uint)mission["missionId"], number);
            return answer;
        }
    }
}
