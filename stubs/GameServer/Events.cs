// Stand-in for the game server's event service: the events and event missions of Data/events.json (their
// times given there in seconds from now), with the player's progression on these missions, as the fields of
// the game's EventModel.
using System;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private static readonly string[] EVENT_TIMES = { "startingTime", "closingTime", "announceTime" };
        private JObject _events;

        private JObject Events(JObject player)
        {
            _events ??= (JObject)ReadData("events.json");
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            JObject configs = new JObject();
            foreach (JObject config in _events["events"])
            {
                JObject answer = (JObject)config.DeepClone();
                foreach (string time in EVENT_TIMES) answer[time] = now + (long)config[time];
                configs[(string)config["eventId"]] = answer;
            }

            JObject missions = new JObject(), objectives = new JObject(), completions = new JObject(), tries = new JObject();
            foreach (JObject mission in _events["missions"])
            {
                string id = (string)mission["missionId"];
                missions[id] = mission.DeepClone();
                objectives[id] = (int?)player["missionIdToObjectives"][id] ?? 0;
                completions[id] = (int?)player["missionIdToDailyCompletion"][id] ?? 0;
                tries[id] = (int?)player["missionIdToDailyTry"][id] ?? 0;
            }
            return new JObject
            {
                { "idToEventConfig", configs }, { "idToMissionConfig", missions }, { "missionIdToPlayerObjectives", objectives },
                { "missionIdToPlayerDailyCompletion", completions }, { "missionIdToPlayerDailyTry", tries }
            };
        }
    }
}
