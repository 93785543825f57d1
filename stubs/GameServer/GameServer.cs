// Stand-in for the game server behind Valmetec.Network: an HTTP server on a free loopback port.
// Pulls: GET /<route>[/<identifier>]; activities: POST /activity/<name> with a JSON object of parameters;
// the player is named by the X-Player-Id header. Answers are JSON objects computed by the route handlers
// from the request, the data files (GameServerData/) and the state the server keeps; an unknown route or
// activity is answered 404, a request a handler refuses 400.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Request
    {
        public string playerId;
        /// <summary>The part of the path after the route, unescaped; null when none.</summary>
        public string identifier;
        /// <summary>The activity's parameters; empty for a pull.</summary>
        public JObject parameters;
    }

    /// <summary>A route or activity handler: its answer, or null to refuse the request.</summary>
    public delegate JObject Handler(Request request);

    public partial class Server : IDisposable
    {
        private readonly Dictionary<string, Handler> _pulls = new Dictionary<string, Handler>();
        private readonly Dictionary<string, Handler> _activities = new Dictionary<string, Handler>();
        private readonly HttpListener _listener = new HttpListener();
        private readonly Thread _thread;
        private readonly string _dataFolder;

        public string url { get; private set; }

        public Server(string dataFolder = null)
        {
            _dataFolder = dataFolder ?? Path.Combine(AppContext.BaseDirectory, "GameServerData");
            _pulls["connection"] = Connection;
            _activities["deviceparams.connect"] = DeviceParamsConnect;
            _activities["deviceparams.bench"] = DeviceParamsBench;
            _pulls["itemstock"] = ItemStock;
            _pulls["player/item"] = FindItem;
            _pulls["player/events"] = PlayerEvents;
            _pulls["player/objectives"] = PlayerObjectives;
            _pulls["player/soldier"] = PlayerSoldier;
            _pulls["player/soldiers"] = PlayerSoldiers;
            _activities["mission.prepare"] = MissionPrepare;
            _activities["mission.play"] = MissionPlay;
            _activities["mission.simulate"] = MissionSimulate;
            _activities["event.prepare"] = EventPrepare;
            _activities["event.play"] = EventPlay;
            _activities["event.simulate"] = EventSimulate;
            _activities["chapter.collect"] = ChapterCollect;
            _activities["completion.collect"] = CompletionCollect;
            _activities["hard.energy"] = HardEnergy;
            _activities["soldier.unlock"] = SoldierUnlock;
            _activities["soldier.levelup"] = SoldierLevelUp;
            _activities["soldier.rankup"] = SoldierRankUp;
            _activities["gear.assign"] = GearAssign;
            _activities["gearslot.levelup"] = GearSlotLevelUp;
            LoadDeviceParams();

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(url);
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        private JToken ReadData(string file)
        {
            return JToken.Parse(File.ReadAllText(Path.Combine(_dataFolder, file)));
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // the client hung up, or the server was disposed, while it answered
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 404;
            JObject answer = null;
            try
            {
                Request request = new Request();
                request.playerId = context.Request.Headers["X-Player-Id"];
                request.parameters = new JObject();
                Handler handler = Find(context.Request, request);
                if (handler != null)
                {
                    answer = handler(request);
                    status = answer == null ? 400 : 200;
                }
            }
            catch (Exception e)
            {
                status = 400;
                answer = new JObject { { "error", e.Message } };
            }
            byte[] body = Encoding.UTF8.GetBytes(answer == null ? "{}" : answer.ToString());
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private Handler Find(HttpListenerRequest http, Request request)
        {
            string path = http.Url.AbsolutePath.Trim('/');
            Handler handler;
            if (http.HttpMethod == "POST")
            {
                if (!path.StartsWith("activity/") || !_activities.TryGetValue(path.Substring("activity/".Length), out handler)) return null;
                using (StreamReader reader = new StreamReader(http.InputStream, Encoding.UTF8))
                {
                    string body = reader.ReadToEnd();
                    if (body.Length > 0) request.parameters = JObject.Parse(body);
                }
                return handler;
            }
            string route = null;
            foreach (string key in _pulls.Keys)
            {
                if ((path == key || path.StartsWith(key + "/")) && (route == null || key.Length > route.Length)) route = key;
            }
            if (route == null) return null;
            if (path.Length > route.Length) request.identifier = Uri.UnescapeDataString(path.Substring(route.Length + 1));
            return _pulls[route];
        }

        public void Dispose()
        {
            _listener.Close();
            _thread.Join();
        }
    }
}
