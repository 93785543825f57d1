using System.Collections;
using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// AgentSet: a list of agents seen through a filter. Count, the indexer and foreach give the agents
    /// that pass the filter; agents is the live list under it (Reset applies the filter again after a change).
    /// </summary>
    public class AgentSet : IEnumerable<Agent>
    {
        private List<Agent> _agents = null;

        /// <summary>
        /// Where and Reset put a new list here instead of changing this one, so an enumeration
        /// already running over the old result is not disturbed.
        /// </summary>
        private List<Agent> _filtered = new List<Agent>();

        private Dictionary<uint, float> _distances = new Dictionary<uint, float>();

        public global::System.Func<Agent, bool> where = null;

        public AgentSet()
        {
            _agents = new List<Agent>();
        }

        /// <summary>
        /// The list is kept, not copied: changes made through it or through agents show in Count
        /// and the indexer only after Reset.
        /// </summary>
        public AgentSet(List<Agent> agents)
        {
            _agents = agents;
            Reset();
        }

        public List<Agent> agents
        {
            get
            {
                return _agents;
            }
        }

        public int Count
        {
            get
            {
                return _filtered.Count;
            }
        }

        public Agent this[int index]
        {
            get
            {
                return _filtered[index];
            }
        }

        /// <summary>
        /// Filters the set with the predicate (which may read the current filter), and keeps it as the filter.
        /// </summary>
        public AgentSet Where(global::System.Func<Agent, bool> predicate)
        {
            var filtered = new List<Agent>();
            for (int i = 0; i < _agents.Count; i++)
            {
                if (predicate(_agents[i])) filtered.Add(_agents[i]);
            }
            _filtered = filtered;
            where = predicate;
            return this;
        }

        /// <summary>
        /// Applies the filter again to the agents.
        /// </summary>
        public void Reset()
        {
            var filtered = new List<Agent>();
            for (int i = 0; i < _agents.Count; i++)
            {
                // With no filter every agent passes.
                if (where == null || where(_agents[i])) filtered.Add(_agents[i]);
            }
            _filtered = filtered;
        }

        /// <summary>
        /// Fills the set with the agents of the environment whose ids are given, with their distances.
        /// </summary>
        public void SetNearAgentList(Environment environment, List<uint> ids, List<float> distances)
        {
            // This clears the list given to the constructor too, since it is held rather than
            // copied.
            _agents.Clear();
            _distances.Clear();
            for (int i = 0; i < ids.Count; i++)
            {
                Agent agent = environment.GetAgentById(ids[i]);
                // Ids with no agent in the environment are skipped, so Count can be less than
                // ids.Count.
                if (agent == null) continue;
                _agents.Add(agent);
                // A missing distance reads 0. Distances are keyed by id, so for a repeated id the
                // agent is listed twice and the last distance wins.
                _distances[agent.id] = i < distances.Count ? distances[i] : 0f;
            }
            Reset();
        }

        public float GetDistance(Agent agent)
        {
            float distance;
            // A null agent, or one not filled by SetNearAgentList, reads as infinitely far, so it
            // sorts last when ordering nearest first.
            return agent != null && _distances.TryGetValue(agent.id, out distance) ? distance : float.PositiveInfinity;
        }

        public IEnumerator<Agent> GetEnumerator()
        {
            return _filtered.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _filtered.GetEnumerator();
        }
    }
}
