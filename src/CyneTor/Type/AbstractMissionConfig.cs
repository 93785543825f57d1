/*
 * Serializable base for mission settings, exposing each private field through a property marked
 * SyncProperty. The defaults are 0 for missionId, int.MinValue for battleId and arenaId, 500 for
 * timeOut, float.MinValue for objectiveTimeOut and an empty string for name. Subclasses supply the
 * concrete missions, since the constructor is protected.
 */
using Valmetec.Network;
using System;

namespace CyneTor.Type
{
    [Serializable]
    public abstract class AbstractMissionConfig
    {
        /// <summary>
        /// A plain public field, so unlike the properties below it carries no SyncProperty
        /// attribute.
        /// </summary>
        public string referenceId = string.Empty;

        private uint _missionId = 0;
        private Price _entryPrice;
        private Price _simulationPrice;
        private string _name = string.Empty;
        private int _battleId = int.MinValue;
        private int _arenaId = int.MinValue;
        private float _timeOut = 500.0f;
        private float _objectiveTimeOut = float.MinValue;

        protected AbstractMissionConfig() { }

        [SyncProperty]
        public uint missionId
        {
            get { return _missionId; }
            set { _missionId = value; }
        }

        [SyncProperty]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        [SyncProperty]
        public int battleId
        {
            get { return _battleId; }
            set { _battleId = value; }
        }

        [SyncProperty]
        public int arenaId
        {
            get { return _arenaId; }
            set { _arenaId = value; }
        }

        [SyncProperty]
        public float timeOut
        {
            get { return _timeOut; }
            set { _timeOut = value; }
        }

        [SyncProperty]
        public float objectiveTimeOut
        {
            get { return _objectiveTimeOut; }
            set { _objectiveTimeOut = value; }
        }

        [SyncProperty]
        public Price entryPrice
        {
            get { return _entryPrice; }
            set { _entryPrice = value; }
        }

        [SyncProperty]
        public Price simulationPrice
        {
            get { return _simulationPrice; }
            set { _simulationPrice = value; }
        }
    }
}
