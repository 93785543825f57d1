/*
 * Serializable data classes describing a timed event: its general settings, try and completion
 * limits, rewards and time window, plus the gating and reward entries used by its missions. Every
 * value sits in a private backing field exposed through a property marked SyncProperty. Numeric
 * fields that default to int.MinValue or float.MinValue keep that value until assigned, so an
 * unassigned value differs from a real 0, while lists start empty and strings start as
 * string.Empty.
 */
using Valmetec.Network;
using CyneTor.Enum;
using System.Collections.Generic;

namespace CyneTor.Type
{
    [System.Serializable]
    public class EventConfig
    {
        private uint _eventId;
        [SyncProperty]
        public uint eventId { get { return _eventId; } set { _eventId = value; } }

        private EventMetaEnum _meta;
        [SyncProperty]
        public EventMetaEnum meta { get { return _meta;  } set { _meta = value; } }

        /// <summary>
        /// Starts at int.MinValue rather than 0 until it is assigned.
        /// </summary>
        private int _levelRequired = int.MinValue;
        [SyncProperty]
        public int levelRequired { get { return _levelRequired;  } set { _levelRequired = value; } }

        /// <summary>
        /// Defaults to true, as does isSimulationAllowed; the other flag here, isTimeZoneGlobal,
        /// defaults to false.
        /// </summary>
        private bool _isProgressionSaved = true;
        [SyncProperty]
        public bool isProgressionSaved { get { return _isProgressionSaved;  } set { _isProgressionSaved = value; } }

        private uint _pointItemId;
        [SyncProperty]
        public uint pointItemId { get { return _pointItemId; } set { _pointItemId = value; } }

        private string _mainVisual = string.Empty;
        [SyncProperty]
        public string mainVisual { get { return _mainVisual; } set { _mainVisual = value; } }

        private string _inGameTitle = string.Empty;
        [SyncProperty]
        public string inGameTitle { get { return _inGameTitle; } set { _inGameTitle = value; } } 

        private string _inGameSubtitle = string.Empty;
        [SyncProperty]
        public string inGameSubtitle { get { return _inGameSubtitle; } set { _inGameSubtitle = value; } }

        private string _inGameDescription = string.Empty;
        [SyncProperty]
        public string inGameDescription { get { return _inGameDescription;  } set { _inGameDescription = value; } }

        /// <summary>
        /// The getter returns the live list, so callers can mutate it in place; the setter replaces
        /// the whole instance.
        /// </summary>
        private List<uint> _missionIds = new List<uint>();
        [SyncProperty]
        public List<uint> missionIds { get { return _missionIds; } set { _missionIds = value; } }

        private bool _isSimulationAllowed = true;
        [SyncProperty]
        public bool isSimulationAllowed { get { return _isSimulationAllowed;  } set { _isSimulationAllowed = value; } }

        /// <summary>
        /// Starts at float.MinValue until assigned.
        /// </summary>
        private float _bonusPointPerSoldier = float.MinValue;
        [SyncProperty]
        public float bonusPointPerSoldier { get { return _bonusPointPerSoldier;  } set { _bonusPointPerSoldier = value; } }

        /* ### TRY & COMPLETION PROPERTIES ### */
        private EventResetTypeEnum _tryResetType;
        [SyncProperty]
        public EventResetTypeEnum tryResetType { get { return _tryResetType; } set { _tryResetType = value; } }

        /// <summary>
        /// tryLimit and tryResetDuration both start at int.MinValue; tryResetType starts at the
        /// enum's default value.
        /// </summary>
        private int _tryLimit = int.MinValue;
        [SyncProperty]
        public int tryLimit { get { return _tryLimit; } set { _tryLimit = value; } }

        private int _tryResetDuration = int.MinValue;
        [SyncProperty]
        public int tryResetDuration { get { return _tryResetDuration; } set { _tryResetDuration = value; } }


        /// <summary>
        /// The completion fields use the same defaults as the try fields above.
        /// </summary>
        private EventResetTypeEnum _completionResetType;
        [SyncProperty]
        public EventResetTypeEnum completionResetType { get { return _completionResetType; } set { _completionResetType = value; } }

        private int _completionLimit = int.MinValue;
        [SyncProperty]
        public int completionLimit { get { return _completionLimit; } set { _completionLimit = value; } }

        private int _completionResetDuration = int.MinValue;
        [SyncProperty]
        public int completionResetDuration { get { return _completionResetDuration; } set { _completionResetDuration = value; } }


        /* ### REWARD PROPERTIES ### */
        private List<EventStepRewardConfig> _eventStepRewardConfigs = new List<EventStepRewardConfig>();
        [SyncProperty]
        public List<EventStepRewardConfig> eventStepRewardConfigs { get { return _eventStepRewardConfigs; } set { _eventStepRewardConfigs = value; } }

        /// <summary>
        /// Each entry is an EventLeaderboardRewardConfig that pairs a startPosition to endPosition
        /// range with a rewardId.
        /// </summary>
        private List<EventLeaderboardRewardConfig> _eventLeaderboardRewardConfigs = new List<EventLeaderboardRewardConfig>();
        [SyncProperty]
        public List<EventLeaderboardRewardConfig> eventLeaderboardRewardConfigs { get { return _eventLeaderboardRewardConfigs; } set { _eventLeaderboardRewardConfigs = value; } }

        /* ### TIME PROPERTIES ### */
        private bool _isTimeZoneGlobal = false;
        [SyncProperty]
        public bool isTimeZoneGlobal { get { return _isTimeZoneGlobal; } set { _isTimeZoneGlobal = value; } }

        /// <summary>
        /// startingTime, closingTime and announceTime are plain ints that start at int.MinValue;
        /// nothing in this class enforces any ordering among them.
        /// </summary>
        private int _startingTime = int.MinValue;
        [SyncProperty]
        public int startingTime { get { return _startingTime; } set { _startingTime = value; } }

        private int _closingTime = int.MinValue;
        [SyncProperty]
        public int closingTime { get { return _closingTime; } set { _closingTime = value; } }

        private int _announceTime = int.MinValue;
        [SyncProperty]
        public int announceTime { get { return _announceTime; } set { _announceTime = value; } }

        private uint _gachaId;
        [SyncProperty]
        public uint gachaId { get { return _gachaId; } set { _gachaId = value; } }

        /// <summary>
        /// Stored as a plain int rather than an enum, and defaults to int.MinValue.
        /// </summary>
        private int _type = int.MinValue;
        [SyncProperty]
        public int type { get { return _type;  } set { _type = value; } }
    }

    /// <summary>
    /// One gating entry of an event mission: a gating type, a parameter type with a uint value, and
    /// a bonus stat index with a percent that starts at float.MinValue.
    /// </summary>
    [System.Serializable]
    public class EventGatingConfig
    {
        private GatingTypeEnum _type;
        [SyncProperty]
        public GatingTypeEnum type { get { return _type; } set { _type = value; } }

        private GatingParamTypeEnum _paramType;
        [SyncProperty]
        public GatingParamTypeEnum paramType { get { return _paramType; } set { _paramType = value; } }

        private uint _paramValue;
        [SyncProperty]
        public uint paramValue { get { return _paramValue; } set { _paramValue = value; } }

        private uint _bonusStatIndex;
        [SyncProperty]
        public uint bonusStatIndex { get { return _bonusStatIndex; } set { _bonusStatIndex = value; } }

        private float _bonusStatPercent = float.MinValue;
        [SyncProperty]
        public float bonusStatPercent { get { return _bonusStatPercent; } set { _bonusStatPercent = value; } }
    }

    /// <summary>
    /// Both positions start at int.MinValue; the class does not check that startPosition is at most
    /// endPosition.
    /// </summary>
    [System.Serializable]
    public class EventLeaderboardRewardConfig
    {
        private int _startPosition = int.MinValue;
        [SyncProperty]
        public int startPosition { get { return _startPosition; } set { _startPosition = value; } }

        private int _endPosition = int.MinValue;
        [SyncProperty]
        public int endPosition { get { return _endPosition; } set { _endPosition = value; } }

        private uint _rewardId;
        [SyncProperty]
        public uint rewardId { get { return _rewardId; } set { _rewardId = value; } }
    }

    /// <summary>
    /// Extends AbstractMissionConfig with the owning event id, a list of gating entries and a
    /// reward id.
    /// </summary>
    [System.Serializable]
    public class EventMissionConfig : AbstractMissionConfig
    {
        private uint _eventId;
        [SyncProperty]
        public uint eventId { get { return _eventId; } set { _eventId = value; } }

        private List<EventGatingConfig> _gatingConfigs = new List<EventGatingConfig>();
        [SyncProperty]
        public List<EventGatingConfig> gatingConfigs { get { return _gatingConfigs; } set { _gatingConfigs = value; } }

        private uint _rewardId;
        [SyncProperty]
        public uint rewardId { get { return _rewardId; } set { _rewardId = value; } }
    }

    /// <summary>
    /// Pairs a point value, which starts at int.MinValue, with a reward id.
    /// </summary>
    [System.Serializable]
    public class EventStepRewardConfig
    {
        private int _pointValue = int.MinValue;
        [SyncProperty]
        public int pointValue { get { return _pointValue; } set { _pointValue = value; } }

        private uint _rewardId;
        [SyncProperty]
        public uint rewardId { get { return _rewardId; } set{ _rewardId = value; } }
    }
}
