// Stand-in for the game server's player store: a player per X-Player-Id, made on first sight from the
// new-player data file (Data/player.json), served by the connection route with the events (Events.cs).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        private readonly Dictionary<string, JObject> _players = new Dictionary<string, JObject>();

        private JObject Player(string playerId)
        {
            JObject player;
            if (!_players.TryGetValue(playerId, out player))
            {
                player = (JObject)ReadData("player.json");
                player["id"] = playerId;
                player["hashtag"] = playerId.Substring(0, 4).ToUpperInvariant();
                _players[playerId] = player;
            }
            return player;
        }

        private JObject Connection(Request request)
        {
            if (string.IsNullOrEmpty(request.playerId) || request.playerId.Length < 4) return null;
            JObject player = Player(request.playerId);
            return new JObject { { "player", player.DeepClone() }, { "events", Events(player) } };
        }
    }
}
