// Stand-in for the RennoVio SDK's Unity manager and its facade (the part the game's TrackingService calls):
// no network; Init keeps what it is given and opens a local session with a new profile id, the initialized
// signal reports success on the next frame, as the SDK's asynchronous start does, and the events sent once
// initialized are kept.
using System.Collections.Generic;
using UnityEngine;

namespace RennoVio
{
    public class RennovioManager : MonoBehaviour
    {
        private static RennovioManager _instance;

        private readonly Signal.Signal<bool> _initialized = new Signal.Signal<bool>();
        private readonly RennovioFacade _facade = new RennovioFacade();
        private readonly List<KeyValuePair<string, string>> _sentEvents = new List<KeyValuePair<string, string>>();
        private bool _isInitialized;
        private bool _initPending;
        private string _appId;
        private string _buildId;
        private string _environment;
        private string _attributes;
        private string _settings;
        private object _listener;
        private string _sku;

        /// <summary>The manager, on an object of its own that survives scene loads.</summary>
        public static RennovioManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("RennovioManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<RennovioManager>();
                }
                return _instance;
            }
        }

        /// <summary>Executed with true once Init has opened the session.</summary>
        public Signal.Signal<bool> initialized
        {
            get { return _initialized; }
        }

        public RennovioFacade facade
        {
            get { return _facade; }
        }

        /// <summary>The events sent since the session opened: name and JSON attributes.</summary>
        public List<KeyValuePair<string, string>> sentEvents
        {
            get { return _sentEvents; }
        }

        public void Init(string appId, string buildId, string environment, string attributes, string settings, object listener, string sku)
        {
            _appId = appId;
            _buildId = buildId;
            _environment = environment;
            _attributes = attributes;
            _settings = settings;
            _listener = listener;
            _sku = sku;
            _initPending = true;
        }

        private void Update()
        {
            if (!_initPending) return;
            _initPending = false;
            _facade.getAuthenticationClient().getSessionInfo().Open(System.Guid.NewGuid().ToString("N"));
            _isInitialized = true;
            _initialized.Execute(true);
        }

        /// <summary>Keeps the event; false while the session is not open.</summary>
        public bool SendEvent(string name, string json)
        {
            if (!_isInitialized) return false;
            _sentEvents.Add(new KeyValuePair<string, string>(name, json));
            return true;
        }
    }

    public class RennovioFacade
    {
        private readonly AuthenticationClient _authenticationClient = new AuthenticationClient();

        public AuthenticationClient getAuthenticationClient()
        {
            return _authenticationClient;
        }
    }

    public class AuthenticationClient
    {
        private readonly SessionInfo _sessionInfo = new SessionInfo();

        public SessionInfo getSessionInfo()
        {
            return _sessionInfo;
        }
    }

    public class SessionInfo
    {
        private string _profileId = "";

        internal void Open(string profileId)
        {
            _profileId = profileId;
        }

        /// <summary>The profile of the session; empty before it opens.</summary>
        public ProfileId getProfileId()
        {
            return new ProfileId(rennovioPINVOKE.new_ProfileId(_profileId), true);
        }
    }
}
