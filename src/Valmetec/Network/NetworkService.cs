/*
 * Sends requests to the game server on worker threads and applies their answers on the main
 * thread. PushActivity and PullModel each build a Request. Send stamps it with the URL, the player
 * id and a stopwatch, adds it to _pending and starts Transfer, which queues it on _answers with
 * its status and body. Update drains that queue into Receive, which fires the connection and
 * denial signals, fills the model through SyncReader and runs the callback, and it also flags
 * requests that stay pending too long. Requests that got no answer wait in _failed until Resend,
 * and Init stores the player id that every request carries in its header.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Signal;
using UnityEngine;
using Valmetec.Model;
using Valmetec.Service;

namespace Valmetec.Network
{
    /// <summary>
    /// Client of the game server, at the address of the CYNETOR_SERVER_URL setting.
    /// Pulls are GET base/route[/identifier value], activities POST base/activity/name with their parameters
    /// as a JSON object; a 2xx answer is a JSON object whose fields fill the [SyncProperty] members of the model.
    /// Requests are sent on worker threads; their answers are applied, and the callbacks run, in Update.
    /// </summary>
    public class NetworkService : AbstractService
    {
        public const string SERVER_URL_SETTING = "CYNETOR_SERVER_URL";
        public const string PLAYER_ID_HEADER = "X-Player-Id";
        private const string DEFAULT_SERVER_URL = "http://127.0.0.1:8081/";
        private const string PLAYER_ID_KEY = "GUID";
        /// <summary>
        /// Seconds a showLoading request may stay unanswered before lowConnection fires for it,
        /// once.
        /// </summary>
        private const double LOW_CONNECTION_DELAY = 3.0;

        /// <summary>
        /// One client is shared by every request and worker thread; past 10 seconds the send
        /// throws, which Transfer records as no answer.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient(new HttpClientHandler() { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary>
        /// Carries one call through its life: the caller sets the fields up to showLoading, Send
        /// sets url, playerId, watch and slow, and the worker sets status and answer; the main
        /// thread reads these only after taking the request off _answers.
        /// </summary>
        private class Request
        {
            public HttpMethod method;
            public string path;
            public string body;
            public IModel model;
            public Action<bool> callback;
            public bool isPull;
            public bool showLoading;
            public string url;
            public string playerId;
            public Stopwatch watch;
            public bool slow;
            public int status;
            public string answer;
        }

        private List<Request> _pending = new List<Request>();
        /// <summary>
        /// Requests that got no answer; their callbacks have not run yet.
        /// </summary>
        private List<Request> _failed = new List<Request>();
        private ConcurrentQueue<Request> _answers = new ConcurrentQueue<Request>();
        private bool _init = false;
        /// <summary>
        /// Set by a slow or unanswered request; the next request that gets any status clears it and
        /// fires connectionBack once.
        /// </summary>
        private bool _degraded = false;

        private Signal<bool> _connected = new Signal<bool>();
        public Signal<bool> connected
        {
            get { return _connected; }
        }

        private Signal<bool> _networkError = new Signal<bool>();
        public Signal<bool> networkError
        {
            get { return _networkError; }
        }

        private Signal<bool> _connectionLost = new Signal<bool>();
        public Signal<bool> connectionLost
        {
            get { return _connectionLost; }
        }

        private Signal<bool> _lowConnection = new Signal<bool>();
        public Signal<bool> lowConnection
        {
            get { return _lowConnection; }
        }

        private Signal<bool> _connectionBack = new Signal<bool>();
        public Signal<bool> connectionBack
        {
            get { return _connectionBack; }
        }

        private Signal<bool> _pullDenied = new Signal<bool>();
        public Signal<bool> pullDenied
        {
            get { return _pullDenied; }
        }

        private Signal<bool> _activityDenied = new Signal<bool>();
        public Signal<bool> activityDenied
        {
            get { return _activityDenied; }
        }

        /// <summary>
        /// Address of the game server, from the CYNETOR_SERVER_URL setting
        /// </summary>
        public static string environmentUrl
        {
            get { return System.Environment.GetEnvironmentVariable(SERVER_URL_SETTING) ?? DEFAULT_SERVER_URL; }
        }

        public override void Start()
        {
        }

        /// <summary>
        /// Pulls the connection model (its children filled from the answer) and fires connected
        /// </summary>
        public void Init(IModel connectionModel)
        {
            // The id must exist before the first Send, which copies it into the X-Player-Id
            // header, or an empty string if it is missing.
            if (!PlayerPrefs.HasKey(PLAYER_ID_KEY))
            {
                PlayerPrefs.SetString(PLAYER_ID_KEY, Guid.NewGuid().ToString());
            }
            // With no parent and no identifier, the path is just the model's route name.
            PullModel(connectionModel, null, ConnectionReceived, false);
        }

        private void ConnectionReceived(bool success)
        {
            // On failure _init stays false and connected does not fire; a request with no answer
            // stays in _failed, so a later Resend can still complete initialization.
            if (success)
            {
                _init = true;
                _connected.Execute(true);
            }
        }

        public bool IsInit()
        {
            return _init;
        }

        public void PushActivity(Activity activity, Action<bool> callback)
        {
            Request request = new Request();
            request.method = HttpMethod.Post;
            request.path = "activity/" + activity.name;
            // Null parameters are sent as an empty JSON object.
            request.body = JsonConvert.SerializeObject(activity.parameters ?? new Dictionary<string, object>());
            // May be null, in which case a 2xx answer is parsed but written nowhere.
            request.model = activity.response;
            request.callback = callback;
            request.showLoading = activity.showLoading;
            Send(request);
        }

        /// <summary>
        /// Fills the model from its route (after the parent's route, if any) and sets it READY
        /// </summary>
        public void PullModel(IModel model, IModel parentModel, Action<bool> callback, bool useIdentifier = false)
        {
            Request request = new Request();
            request.method = HttpMethod.Get;
            // The parent always adds its identifier, so a parent routed team with identifier 7 and
            // a child routed hero give team/7/hero.
            request.path = parentModel == null ? Route(model, useIdentifier) : Route(parentModel, true) + "/" + Route(model, useIdentifier);
            request.model = model;
            request.callback = callback;
            request.isPull = true;
            request.showLoading = true;
            Send(request);
        }

        /// <summary>
        /// Sends again the requests that got no answer
        /// </summary>
        public void Resend()
        {
            // Copying and clearing before sending means a request that fails again is added back
            // once for the next Resend.
            List<Request> failed = new List<Request>(_failed);
            _failed.Clear();
            foreach (Request request in failed) Send(request);
        }

        private static string Route(IModel model, bool useIdentifier)
        {
            // The lookup follows inheritance, so a subclass without its own attribute uses its
            // base model's route.
            SyncModelAttribute sync = model.GetType().GetCustomAttribute<SyncModelAttribute>(true);
            string route = sync.name;
            if (useIdentifier && !string.IsNullOrEmpty(sync.identifier))
            {
                // The identifier names a public property; its value becomes invariant-culture text
                // and is escaped, so 42 gives hero/42 and a value containing a slash stays one
                // path segment.
                object value = model.GetType().GetProperty(sync.identifier).GetValue(model);
                route += "/" + Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            return route;
        }

        private void Send(Request request)
        {
            // Rebuilt on every send, resends included, from the current setting; trailing slashes
            // on the base are trimmed so exactly one separates it from the path.
            request.url = environmentUrl.TrimEnd('/') + "/" + request.path;
            request.playerId = PlayerPrefs.GetString(PLAYER_ID_KEY, string.Empty);
            // A resend gets a fresh stopwatch and slow flag, so it can signal lowConnection again.
            request.watch = Stopwatch.StartNew();
            request.slow = false;
            _pending.Add(request);
            Task.Run(() => Transfer(request));
        }

        /// <summary>
        /// Worker thread: sends the request and queues its answer (status 0 when none came)
        /// </summary>
        private void Transfer(Request request)
        {
            try
            {
                using (HttpRequestMessage message = new HttpRequestMessage(request.method, request.url))
                {
                    message.Headers.Add(PLAYER_ID_HEADER, request.playerId);
                    // Pulls have no body, so GET requests carry no content.
                    if (request.body != null) message.Content = new StringContent(request.body, Encoding.UTF8, "application/json");
                    // Runs synchronously on the worker thread; a non-2xx status does not throw, so
                    // its code and body reach Receive.
                    using (HttpResponseMessage response = _client.Send(message))
                    using (StreamReader reader = new StreamReader(response.Content.ReadAsStream()))
                    {
                        request.answer = reader.ReadToEnd();
                        request.status = (int)response.StatusCode;
                    }
                }
            }
            catch (Exception)
            {
                // Timeouts, refused connections and any other exception all count as no answer.
                request.status = 0;
            }
            // Queued in every case; from here on only the main thread touches the request.
            _answers.Enqueue(request);
        }

        public override void Update()
        {
            Request request;
            while (_answers.TryDequeue(out request))
            {
                // Removed before the slow scan below, so an answered request is not flagged slow
                // afterwards.
                _pending.Remove(request);
                Receive(request);
            }
            // Iterates over a copy so that requests sent while signals fire do not disturb the
            // enumeration.
            foreach (Request pending in _pending.ToArray())
            {
                // For a request started at 0 s, the first Update at or after 3 s sets slow and
                // degraded and fires the signal; later frames skip it.
                if (pending.showLoading && !pending.slow && pending.watch.Elapsed.TotalSeconds >= LOW_CONNECTION_DELAY)
                {
                    pending.slow = true;
                    _degraded = true;
                    _lowConnection.Execute(true);
                }
            }
        }

        private void Receive(Request request)
        {
            // With no answer the request waits in _failed for Resend, and its callback does not
            // run now.
            if (request.status == 0)
            {
                _failed.Add(request);
                _degraded = true;
                _connectionLost.Execute(true);
                return;
            }
            // Any status, even a refusal, shows the server was reached, so it ends a degraded
            // period.
            if (_degraded)
            {
                _degraded = false;
                _connectionBack.Execute(true);
            }
            // On a refusal the model is left untouched and its state is not changed.
            if (request.status < 200 || request.status >= 300)
            {
                UnityEngine.Debug.LogWarning("Game server refused " + request.path + " (" + request.status + "): " + request.answer);
                if (request.isPull) _pullDenied.Execute(true);
                else _activityDenied.Execute(true);
                if (request.callback != null) request.callback(false);
                return;
            }
            try
            {
                // An empty body counts as an empty object and changes nothing; a body that is not
                // a JSON object, or that Fill cannot convert, throws into the catch.
                JObject answer = string.IsNullOrEmpty(request.answer) ? new JObject() : JObject.Parse(request.answer);
                if (request.model != null) SyncReader.Fill(request.model, answer);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Game server answer to " + request.path + " unreadable: " + e.Message);
                _networkError.Execute(true);
                // The model may already be partly filled when Fill throws.
                if (request.callback != null) request.callback(false);
                return;
            }
            // Pulled models that are not IWaitableModel are filled without any state change.
            if (request.isPull && request.model is IWaitableModel) ((IWaitableModel)request.model).state = ModelState.READY;
            if (request.callback != null) request.callback(true);
        }

        public override void Destroy()
        {
            // Drops pending, failed and queued requests, whose callbacks then never run.
            _pending.Clear();
            _failed.Clear();
            _answers.Clear();
        }
    }
}
