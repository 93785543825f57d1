/*
 * Captures per-agent debug text for behaviour code. One MonoBehaviour instance registers itself as
 * the static singleton in Awake and starts a background thread in Start; every 10 ms, under
 * _threadLock, that thread moves each agent's buffered lines into its StringBuilder. StartLog,
 * AddLog and DebugLog are static and do nothing when there is no instance or the agent's id is not
 * in _agentIdsToWatch. StartLog must run for an agent before AddLog or DebugLog, since both index
 * the log dictionary directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;
using Fentanor.AI.Core.Msa;
using CyneTor.Asserts;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.DebugHelper
{
    public class AgentDebugLog : MonoBehaviour
    {
        static AgentDebugLog _instance = null;

        Thread _thread;
        bool _working;
        readonly object _threadLock = new object();

        Dictionary<uint, AgentLog> _agentIdToLog = new Dictionary<uint, AgentLog>();

        /// <summary>
        /// Holds one agent's lines. AddLog writes into a fixed array of 100000 slots; Flush appends
        /// the lines to builder in order and rewinds the index, so the array only has to hold the
        /// lines added between two flushes.
        /// </summary>
        class AgentLog
        {
            public StringBuilder builder;
            public string[] buffer = new string[100000];
            public int bufferIndex = 0;
            public Agent agent;

            public void AddLog(string log)
            {
                buffer[bufferIndex] = log;
                ++bufferIndex;
            }

            public void Flush()
            {
                for (int i = 0; i < bufferIndex; ++i)
                {
                    builder.Append(buffer[i]);
                    buffer[i] = string.Empty;
                }
                bufferIndex = 0;
            }
        }

        /// <summary>
        /// Public, so Unity serializes it and the watched agent ids can be set in the Inspector.
        /// </summary>
        public List<uint> _agentIdsToWatch = new List<uint>();

        // Use this for initialization
        void Awake()
        {
            _instance = this;
        }

        // Use this for initialization
        void Start()
        {
            _thread = new Thread(ThreadWork);
            _working = true;
            _thread.Start();
        }

        public static void StartLog(Agent agent)
        {
            if (_instance == null)
                return;

            if (!_instance._agentIdsToWatch.Contains(agent.id))
                return;

            lock (_instance._threadLock)
            {
                AgentLog agentLog = new AgentLog();
                agentLog.builder = new StringBuilder();
                agentLog.bufferIndex = 0;
                agentLog.buffer = new string[100000];
                agentLog.agent = agent;
                // Replaces any existing log for this agent, discarding the text gathered so far.
                _instance._agentIdToLog[agent.id] = agentLog;
            }
        }

        public static void AddLog(Agent agent, string log)
        {
            if (_instance == null)
                return;

            if (!_instance._agentIdsToWatch.Contains(agent.id))
                return;

            lock (_instance._threadLock)
            {
                _instance._agentIdToLog[agent.id].AddLog(log);
            }
        }

        public static void DebugLog(Agent agent)
        {
            if (_instance == null)
                return;

            if (!_instance._agentIdsToWatch.Contains(agent.id))
                return;

            lock (_instance._threadLock)
            {
                // Prints everything already moved into the builder; the Flush that follows moves
                // lines still in the buffer into the builder for later prints.
                Debug.Log(_instance._agentIdToLog[agent.id].builder.ToString());
                _instance._agentIdToLog[agent.id].Flush();
            }
        }

        public static bool CheckInstance()
        {
            return _instance != null;
        }

        void ThreadWork()
        {
            while (_working)
            {
                lock (_threadLock)
                {
                    foreach (var item in _agentIdToLog.Values)
                    {
                        item.Flush();
                    }
                }
                Thread.Sleep(10);
            }
        }

        void OnApplicationQuit()
        {
            // Setting _working to false ends the loop after its current pass; Abort stops the
            // thread at once.
            _working = false;
            _thread.Abort();
        }
    }
}
