/*
 * Runs a fixed-step simulation for the agents of one layer. Update turns elapsed real time,
 * multiplied by timeScale, into whole steps of 1/updateFrequency seconds. It runs at most
 * skippedFrames of them per call (at least one) and drops any backlog beyond that. Each Step
 * advances the clock, then updates the timers, each agent's modules in list order and the room
 * manager, and raises updated and updateEnded. Queued agent removals are applied at the start and
 * end of a step, and the step iterates over copies of its lists. Nothing steps until Start is
 * called, and nothing steps while paused.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Navmesh;
using Signal;
using UnityEngine;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// Environment: the world the agents live in. Its loop runs at a fixed rate (updateFrequency steps per
    /// second of real time scaled by timeScale, at most skippedFrames steps to catch up in one call); each
    /// step updates the timers and the modules of every agent (locomotion, vision, trees, FSMs...).
    /// Agents are removed between two steps.
    /// </summary>
    public class Environment
    {
        private int _layer = 0;

        private List<Agent> _agents = null;

        private List<Agent> _agentsToRemove = new List<Agent>();

        private Dictionary<uint, Agent> _agentsById = new Dictionary<uint, Agent>();

        private Dictionary<string, object> _tags = new Dictionary<string, object>();

        private List<Team> _teams = new List<Team>();

        private List<Job> _jobs = new List<Job>();

        private List<SmartObject> _smartObjects = new List<SmartObject>();

        private List<Timer> _timers = new List<Timer>();

        private List<LogicLayer> _logicLayers = new List<LogicLayer>();

        private RoomManager _roomManager = new RoomManager();

        private PathManager _pathManager = null;

        private Dictionary<string, AbstractNavigationSupport> _navigationManager = new Dictionary<string, AbstractNavigationSupport>();

        private bool _started = false;

        private bool _paused = false;

        /// <summary>
        /// -1 means no real time has been seen yet, so the first Update only records the time and
        /// adds nothing to the accumulator.
        /// </summary>
        private float _lastRealtime = -1f;

        /// <summary>
        /// Scaled time not yet consumed by steps; after any Update that runs, it is below one step
        /// length.
        /// </summary>
        private float _accumulatedTime = 0f;

        private float _time = 0f;

        private float _updateDeltaTime = 0f;

        private Signal<Environment> _paused_ = new Signal<Environment>();

        private Signal<Environment> _resumed = new Signal<Environment>();

        private Signal<Environment> _updated = new Signal<Environment>();

        private Signal<Environment> _frameUpdated = new Signal<Environment>();

        private Signal<Environment> _updateEnded = new Signal<Environment>();

        private Signal<Agent> _agentAdded = new Signal<Agent>();

        private Signal<Agent> _agentRemoved = new Signal<Agent>();

        private Signal<SmartObject> _smartObjectAdded = new Signal<SmartObject>();

        private Signal<SmartObject> _smartObjectRemoved = new Signal<SmartObject>();

        /// <summary>
        /// The most steps one Update call may run; values below 1 count as 1.
        /// </summary>
        public int skippedFrames = 10;

        /// <summary>
        /// Steps per second of scaled time; zero or a negative value makes Update return without
        /// stepping.
        /// </summary>
        public int updateFrequency = 30;

        /// <summary>
        /// Multiplies elapsed real time: 2 runs twice as many steps per real second, and 0 freezes
        /// the clock without pausing the modules.
        /// </summary>
        public float timeScale = 1f;

        public Terrain terrainReference = null;

        public Occluder occluder = null;

        /// <summary>
        /// initialSize is only the starting capacity of the agent list.
        /// </summary>
        public Environment(int initialSize, int layer)
        {
            _agents = new List<Agent>(initialSize);
            _layer = layer;
            _pathManager = new PathManager(this);
        }

        public int layer { get { return _layer; } }

        public RoomManager roomManager { get { return _roomManager; } }

        public PathManager pathManager { get { return _pathManager; } }

        public Dictionary<string, AbstractNavigationSupport> navigationManager { get { return _navigationManager; } }

        public List<Agent> agents { get { return _agents; } }

        public List<LogicLayer> logicLayers { get { return _logicLayers; } }

        /// <summary>Seconds of environment time of the last step.</summary>
        public float updateDeltaTime { get { return _updateDeltaTime; } }

        /// <summary>Seconds of environment time since the start.</summary>
        public float time { get { return _time; } }

        public bool isPaused { get { return _paused; } }

        public Signal<Environment> paused { get { return _paused_; } }

        public Signal<Environment> resumed { get { return _resumed; } }

        public Signal<Environment> updated { get { return _updated; } }

        public Signal<Environment> frameUpdated { get { return _frameUpdated; } }

        public Signal<Environment> updateEnded { get { return _updateEnded; } }

        public Signal<Agent> agentAdded { get { return _agentAdded; } }

        public Signal<Agent> agentRemoved { get { return _agentRemoved; } }

        public Signal<SmartObject> smartObjectAdded { get { return _smartObjectAdded; } }

        public Signal<SmartObject> smartObjectRemoved { get { return _smartObjectRemoved; } }

        public void AddAgent(Agent agent)
        {
            // An id that is already present is ignored. An agent queued for removal is still in
            // _agentsById until the next step, so adding it again now is ignored too.
            if (_agentsById.ContainsKey(agent.id)) return;
            // The environment is set before the modules initialize, so a module added during
            // initialization is initialized by Agent.AddModule; the copied list below then keeps
            // it from being initialized a second time.
            agent.environment = this;
            _agents.Add(agent);
            _agentsById[agent.id] = agent;
            List<AbstractModule> modules = new List<AbstractModule>(agent.modules);
            for (int i = 0; i < modules.Count; i++) modules[i].Initialize(this);
            _agentAdded.Execute(agent);
        }

        /// <summary>
        /// The agent leaves the environment before the next step; agent.removed fires then.
        /// </summary>
        public void RemoveAgent(Agent agent)
        {
            // Null, unknown or already queued agents are ignored; the actual removal waits for
            // RemovePendingAgents.
            if (agent == null || !_agentsById.ContainsKey(agent.id) || _agentsToRemove.Contains(agent)) return;
            _agentsToRemove.Add(agent);
        }

        public bool HasAgent(Agent agent)
        {
            return agent != null && _agentsById.ContainsKey(agent.id);
        }

        public Agent GetAgentById(uint id)
        {
            Agent agent;
            return _agentsById.TryGetValue(id, out agent) ? agent : null;
        }

        public Agent GetAgentByTag(string tag)
        {
            object target;
            // A tag that points at an object which is not an Agent yields null.
            return tag != null && _tags.TryGetValue(tag, out target) ? target as Agent : null;
        }

        public void SetTag(string key, object target)
        {
            // Replaces any earlier target for the key; tags that point at an agent are deleted
            // when that agent is removed.
            _tags[key] = target;
        }

        public int NumTeams() { return _teams.Count; }

        public int NumJobs() { return _jobs.Count; }

        /// <summary>
        /// There is no range check here, so an out-of-range index throws from the List indexer.
        /// </summary>
        public Team GetTeamByIndex(int index) { return _teams[index]; }

        public Job GetJobByIndex(int index) { return _jobs[index]; }

        public Team GetTeamByName(string name)
        {
            for (int i = 0; i < _teams.Count; i++)
            {
                // The first team with a matching name is returned; nothing here enforces unique
                // names.
                if (_teams[i].name == name) return _teams[i];
            }
            return null;
        }

        public Job GetJobByName(string name)
        {
            for (int i = 0; i < _jobs.Count; i++)
            {
                if (_jobs[i].name == name) return _jobs[i];
            }
            return null;
        }

        public void AddJob(Job job)
        {
            _jobs.Add(job);
        }

        public void AddTeam(Team team)
        {
            team.environment = this;
            _teams.Add(team);
        }

        public void AddSmartObject(SmartObject smartObject)
        {
            if (_smartObjects.Contains(smartObject)) return;
            smartObject.environment = this;
            _smartObjects.Add(smartObject);
            _smartObjectAdded.Execute(smartObject);
        }

        public List<SmartObject> GetSmartObjectsByLayer(string layer)
        {
            var result = new List<SmartObject>();
            for (int i = 0; i < _smartObjects.Count; i++)
            {
                if (_smartObjects[i].layer == layer) result.Add(_smartObjects[i]);
            }
            return result;
        }

        public void AddNavigationSupport(AbstractNavigationSupport support)
        {
            // A support with the same key replaces the earlier one.
            _navigationManager[support.key] = support;
        }

        /// <summary>
        /// The support of that key, the one of the agent's room first.
        /// </summary>
        public AbstractNavigationSupport GetNavigationSupport(Agent agent, string key)
        {
            AbstractNavigationSupport support;
            // A support on the agent's current room takes precedence over the environment-wide
            // support with the same key.
            if (agent != null && agent.currentRoom != null && agent.currentRoom.navmeshManager.TryGetValue(key, out support)) return support;
            return _navigationManager.TryGetValue(key, out support) ? support : null;
        }

        public void AddLogicLayer(LogicLayer logicLayer)
        {
            _logicLayers.Add(logicLayer);
        }

        internal void AddTimer(Timer timer)
        {
            if (!_timers.Contains(timer)) _timers.Add(timer);
        }

        internal void RemoveTimer(Timer timer)
        {
            _timers.Remove(timer);
        }

        public void Start()
        {
            _started = true;
        }

        /// <summary>
        /// Runs the steps due since the last call.
        /// </summary>
        public void Update(float realtime)
        {
            // Returning early also skips the time bookkeeping; Resume resets _lastRealtime so that
            // the paused span is not counted.
            if (!_started || _paused || updateFrequency <= 0) return;
            if (_lastRealtime < 0f) _lastRealtime = realtime;
            _accumulatedTime += (realtime - _lastRealtime) * timeScale;
            _lastRealtime = realtime;
            // Example: updateFrequency 30 gives a step of about 0.0333 s, so 0.1 s of real time at
            // timeScale 1 runs 3 steps.
            float step = 1f / updateFrequency;
            int steps = 0;
            while (_accumulatedTime >= step)
            {
                // Example: at 30 steps per second with skippedFrames 10, a 1 s gap runs 10 steps
                // and discards the other 20 steps' worth of time, so the clock falls behind real
                // time instead of running all 30.
                if (steps >= Mathf.Max(1, skippedFrames))
                {
                    _accumulatedTime = 0f;
                    break;
                }
                _accumulatedTime -= step;
                Step(step);
                steps++;
            }
        }

        private void Step(float deltaTime)
        {
            _updateDeltaTime = deltaTime;
            _time += deltaTime;
            // Removals queued between steps take effect before any timer or module sees this step.
            RemovePendingAgents();
            // The loops run over copies, so timers, modules or listeners that add or remove
            // entries during the step do not disturb them.
            Timer[] timers = _timers.ToArray();
            for (int i = 0; i < timers.Length; i++) timers[i].Update(deltaTime);
            Agent[] agents = _agents.ToArray();
            for (int i = 0; i < agents.Length; i++)
            {
                // Skips any agent in the copy whose environment is no longer this one.
                if (agents[i].environment != this) continue;
                AbstractModule[] modules = agents[i].modules.ToArray();
                for (int j = 0; j < modules.Length; j++) modules[j].Update(this);
            }
            _roomManager.Update(this);
            _updated.Execute(this);
            // Removals requested during this step are applied before updateEnded, so its listeners
            // see the final set of agents.
            RemovePendingAgents();
            _updateEnded.Execute(this);
        }

        private void RemovePendingAgents()
        {
            while (_agentsToRemove.Count > 0)
            {
                // Agents are taken from the front, so they leave in the order they were queued; a
                // removal queued by a listener during this loop is handled in the same call.
                Agent agent = _agentsToRemove[0];
                _agentsToRemove.RemoveAt(0);
                _agents.Remove(agent);
                _agentsById.Remove(agent.id);
                if (agent.team != null) agent.team.Remove(agent);
                if (agent.job != null) agent.job.Remove(agent);
                // The matching keys are collected first because a Dictionary cannot be modified
                // while it is being enumerated.
                var tags = new List<string>();
                foreach (KeyValuePair<string, object> pair in _tags)
                {
                    if (pair.Value == agent) tags.Add(pair.Key);
                }
                for (int i = 0; i < tags.Count; i++) _tags.Remove(tags[i]);
                List<AbstractModule> modules = agent.modules;
                // Modules are notified while the agent still points at this environment, so they
                // can reach it through their owner.
                for (int i = 0; i < modules.Count; i++) modules[i].AgentRemoved();
                agent.environment = null;
                // The environment's agentRemoved signal is raised before the agent's own removed
                // signal, and both after the agent's environment is cleared.
                _agentRemoved.Execute(agent);
                agent.removed.Execute(agent);
            }
        }

        public void FrameUpdate(float realtime)
        {
            // Unlike Update, this also runs while paused, and it does not advance the clock.
            if (!_started) return;
            _frameUpdated.Execute(this);
        }

        public void Pause(float realtime)
        {
            if (_paused) return;
            _paused = true;
            for (int i = 0; i < _agents.Count; i++)
            {
                for (int j = 0; j < _agents[i].modules.Count; j++) _agents[i].modules[j].Pause();
            }
            _paused_.Execute(this);
        }

        public void Resume(float realtime)
        {
            if (!_paused) return;
            _paused = false;
            // Moving the real-time base to the resume moment stops the paused span from turning
            // into a burst of steps.
            _lastRealtime = realtime;
            for (int i = 0; i < _agents.Count; i++)
            {
                for (int j = 0; j < _agents[i].modules.Count; j++) _agents[i].modules[j].Resume();
            }
            _resumed.Execute(this);
        }

        public void Dispose()
        {
            // RemoveAgent only queues agents, so iterating _agents here is fine; the flush below
            // then removes them all at once.
            for (int i = 0; i < _agents.Count; i++) RemoveAgent(_agents[i]);
            RemovePendingAgents();
            _timers.Clear();
            // Update and FrameUpdate do nothing after this until Start is called again.
            _started = false;
        }
    }
}
