/*
 * Hands out numbered loading operations and broadcasts their state changes and progress to
 * listeners. StartLoading issues an id and marks it started, and FailLoading or StopLoading end
 * it. UpdateLoadingProgression only relays progress without storing it.
 */
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using Valmetec.Service;
using System.Collections.Generic;
using UnityEngine;
using Signal;

namespace CyneTor.Service
{
    public class LoadingService : AbstractService
    {

        private Dictionary<uint, LoadingStateEnum> _idToLoadState = new Dictionary<uint, LoadingStateEnum>();
        private Signal<uint, LoadingStateEnum> _stateChanged = new Signal<uint, LoadingStateEnum>();
        private Signal<uint, float> _progressionChanged = new Signal<uint, float>();

        /// <summary>
        /// The counter is static, so ids are unique across all instances. The pre-increment in
        /// NEXT_ID makes the first id 1, then 2, 3 and so on.
        /// </summary>
        private static uint _nextId = 0;
        private static uint NEXT_ID
        {
            get
            {
                return ++_nextId;
            }
        }

        public LoadingService()
        {
        }

        public Signal<uint, LoadingStateEnum> stateChanged
        {
            get
            {
                return _stateChanged;
            }
        }
        public Signal<uint, float> progressionChanged
        {
            get
            {
                return _progressionChanged;
            }
        }

        public override void Start()
        {
            updateMode = ServiceUpdateMode.MANUAL;
        }

        public uint StartLoading()
        {
            uint loadingId = NEXT_ID;

            _idToLoadState[loadingId] = LoadingStateEnum.STARTED;
            _stateChanged.Execute(loadingId, LoadingStateEnum.STARTED);

            return loadingId;
        }

        public void FailLoading(uint id)
        {
            // The indexer adds the id even if it was never started, so any id is accepted and
            // still announced.
            _idToLoadState[id] = LoadingStateEnum.FAILED;
            _stateChanged.Execute(id, LoadingStateEnum.FAILED);
        }

        public void StopLoading(uint id)
        {
            _idToLoadState[id] = LoadingStateEnum.STOPPED;
            _stateChanged.Execute(id, LoadingStateEnum.STOPPED);
        }

        public void UpdateLoadingProgression(uint id, float progression)
        {
            _progressionChanged.Execute(id, progression);
        }

        public override void Update()
        {
        }
        public override void Destroy()
        {
            // Resetting the shared counter makes ids restart from 1 after the service is
            // destroyed, so an earlier id can be issued again.
            _nextId = 0;
        }

    }
}
