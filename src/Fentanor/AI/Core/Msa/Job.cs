/*
 * Keeps a role's agent list in step with each agent's job field: when changes go through Apply, an
 * agent sits only in the list of the job its field names.
 */
using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// Job: the role shared by a group of agents.
    /// </summary>
    [System.Serializable]
    public class Job
    {
        public string name = "";

        private List<Agent> _agents = new List<Agent>();

        public Job(string name)
        {
            this.name = name;
        }

        public List<Agent> agents
        {
            get
            {
                return _agents;
            }
        }

        public void Apply(Agent agent)
        {
            if (agent.job == this) return;
            // The agent leaves its previous job's list first, so it is never listed under two jobs
            // at once.
            if (agent.job != null) agent.job._agents.Remove(agent);
            agent.job = this;
            _agents.Add(agent);
        }

        /// <summary>
        /// Only drops the agent from this list; agent.job is left as it was.
        /// </summary>
        internal void Remove(Agent agent)
        {
            _agents.Remove(agent);
        }
    }
}
