/*
 * Groups agents into a team whose membership changes through Add. An agent that joins leaves its
 * previous team's list, and agentAdded is signaled once it is in. A team given an environment
 * finds its opponents as the agents of every other team there.
 */
using System.Collections.Generic;
using Signal;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// Team: agents fighting together; the agents of the other teams of the environment are its opponents.
    /// </summary>
    [System.Serializable]
    public class Team
    {
        public string name = "";

        private List<Agent> _agents = new List<Agent>();

        private Signal<Agent> _agentAdded = new Signal<Agent>();

        internal Environment environment = null;

        public Team(string name)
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

        public Signal<Agent> agentAdded
        {
            get
            {
                return _agentAdded;
            }
        }

        public void Add(Agent agent)
        {
            // Adding a current member does nothing and signals nothing.
            if (agent.team == this) return;
            if (agent.team != null) agent.team._agents.Remove(agent);
            agent.team = this;
            _agents.Add(agent);
            // Signaled after both agent.team and the list are updated.
            _agentAdded.Execute(agent);
        }

        internal void Remove(Agent agent)
        {
            _agents.Remove(agent);
        }

        public List<Agent> GetOpponents()
        {
            var opponents = new List<Agent>();
            // Without an environment there are no opponents.
            if (environment == null) return opponents;
            for (int i = 0, count = environment.NumTeams(); i < count; i++)
            {
                Team team = environment.GetTeamByIndex(i);
                if (team != this) opponents.AddRange(team._agents);
            }
            return opponents;
        }

        public List<Agent> GetAllies()
        {
            // A copy of every member, so changing it leaves the team unchanged.
            return new List<Agent>(_agents);
        }
    }
}
