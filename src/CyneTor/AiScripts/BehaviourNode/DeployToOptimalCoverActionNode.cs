/*
 * Assigns cover positions to both teams and pairs each covered agent with a target. Start clears
 * the cover bookkeeping, deploys the set from parameter 0 as blue and then the set from parameter
 * 1 as red. Because _coverUsed is shared, a cover taken by blue is unavailable to red. Each agent
 * that gets a cover has it stored on its blackboard, is registered on that cover's component and
 * receives the DEPLOY tag. Afterwards each covered agent targets the occupant of the first cover
 * in its closest-enemy list that holds anyone.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiSmartObject;
using CyneTor.Model;
using CyneTor.Helper;
using CyneTor.Type;
using AbstractModule = Fentanor.AI.Core.Msa.Module.AbstractModule;

namespace CyneTor.AiScripts.BehaviourNode
{
    public class DeployToOptimalCoverActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Holds a sort weight per spawn index. DeployTeam sorts in descending order on it, so an
        /// agent at spawn index 8 picks cover first and one at spawn index 6 picks last.
        /// </summary>
        private static readonly Dictionary<int, int> SPAWN_INDEX_PRIORITY = new Dictionary<int, int>
        {
            {8, 8},
            {7, 7},
            {5, 6},
            {4, 5},
            {2, 4},
            {1, 3},
            {0, 2},
            {3, 1},
            {6, 0},
        };

        private BattleModel _battleModel;
        private ArenaModel _arenaModel;

        /// <summary>
        /// Module caches keyed by agent id; GetModuleFromAgent fills them lazily, and they are not
        /// cleared between runs.
        /// </summary>
        private Dictionary<uint, ArchetypeModule> _agentIdToArchetypeModule = new Dictionary<uint, ArchetypeModule>();
        private Dictionary<uint, BlackboardModule> _agentIdToBlackboardModule = new Dictionary<uint, BlackboardModule>();
        private Dictionary<uint, TargetModule> _agentIdToTargetModule = new Dictionary<uint, TargetModule>();
        /// <summary>
        /// Holds the cover indexes already taken in this run, plus the two-way mapping between
        /// covered agents and their cover index.
        /// </summary>
        private HashSet<int> _coverUsed = new HashSet<int>();
        private Dictionary<uint, int> _agentIdToCoverIndex = new Dictionary<uint, int>();
        private Dictionary<int, uint> _coverIndexToAgentId = new Dictionary<int, uint>();

        public DeployToOptimalCoverActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new DeployToOptimalCoverActionNode();
        }
        
        public override void Start()
        {
            var blueTeamAgents = AccessData<AgentSet>(GetParametersSymbol(0));
            var redTeamAgents = AccessData<AgentSet>(GetParametersSymbol(1));
            _battleModel = currentAgent.environment.GetModel<BattleModel>();
            _arenaModel = currentAgent.environment.GetModel<ArenaModel>();
            _coverUsed.Clear();
            _agentIdToCoverIndex.Clear();
            _coverIndexToAgentId.Clear();
            DeployTeam(blueTeamAgents, TeamHelper.BLUE);
            DeployTeam(redTeamAgents, TeamHelper.RED);
            var redCoverIndexToClosestBlueIndexes = _arenaModel.templateNameToCoverTemplateConfig[_battleModel.currentConfig.templateSceneName].coverIndexToClosestEnemyCoverIndexes;
            // Only agents that received a cover are visited. An agent with no occupied cover in
            // its closest list keeps its existing target.
            foreach (var coveredAgentIdToIndex in _agentIdToCoverIndex)
            {
                var closestRedCoverIndexes = redCoverIndexToClosestBlueIndexes[coveredAgentIdToIndex.Value];
                for (int i = 0; i < closestRedCoverIndexes.Count; i++)
                {
                    if (_coverIndexToAgentId.ContainsKey(closestRedCoverIndexes[i]))
                    {
                        _agentIdToTargetModule[coveredAgentIdToIndex.Key].SetTargetAgent(_agentIdToTargetModule[_coverIndexToAgentId[closestRedCoverIndexes[i]]].owner);
                        break;
                    }
                }
            }
        }

        public void DeployTeam(AgentSet teamAgents, string teamName)
        {
            List<Agent> teamAgentList = new List<Agent>(teamAgents.agents);
            // The comparator compares b to a, which gives descending weight. For example, spawn
            // indexes 6 and 8 have weights 0 and 8, so the agent at 8 is placed first.
            teamAgentList.Sort((a, b) => SPAWN_INDEX_PRIORITY[_battleModel.agentIdToSpawnIndex[b.id]].CompareTo(SPAWN_INDEX_PRIORITY[_battleModel.agentIdToSpawnIndex[a.id]]));
            // Each team reads its own spawn-to-cover preference table from the current arena
            // template.
            var priority = string.CompareOrdinal(teamName, TeamHelper.BLUE) == 0 ? _arenaModel.templateNameToCoverTemplateConfig[_battleModel.currentConfig.templateSceneName].blueSpawnIndexToCoverIndexes : _arenaModel.templateNameToCoverTemplateConfig[_battleModel.currentConfig.templateSceneName].redSpawnIndexToCoverIndexes;
            for (int i = 0; i < teamAgentList.Count; i++)
            {
                var archetypeModule = GetModuleFromAgent(teamAgentList[i], _agentIdToArchetypeModule);
                var blackboardModule = GetModuleFromAgent(teamAgentList[i], _agentIdToBlackboardModule);
                var targetModule = GetModuleFromAgent(teamAgentList[i], _agentIdToTargetModule);
                // Agents for which HasNoCover holds on the soldier's coverPriorityScore are
                // skipped entirely and keep their SLEEP tag.
                if (ArchetypeHelper.HasNoCover(blackboardModule.data.Get<SoldierConfig>(BlackboardHelper.SOLDIER).coverPriorityScore))
                {
                    continue;
                }
                int index = -1;
                int iSpawnIndex = _battleModel.agentIdToSpawnIndex[teamAgentList[i].id];
                List<int> currentPriority = priority[iSpawnIndex];
                // Takes the first cover in this spawn index's preference list that no earlier
                // agent of either team has claimed.
                for (int j = 0; j < currentPriority.Count; j++)
                {
                    if (!_coverUsed.Contains(currentPriority[j]))
                    {
                        index = currentPriority[j];
                        break;
                    }
                }
                if (index >= 0)
                {
                    _coverUsed.Add(index);
                    blackboardModule.data.Set(BlackboardHelper.DEPLOY_COVER, _battleModel.coverIndexToSmartObject[index]);
                    _battleModel.coverIndexToSmartObject[index].GetComponent<CoverSmartObjectComponent>().RegisterAgent(blackboardModule.owner);
                    _agentIdToCoverIndex[blackboardModule.owner.id] = index;
                    _coverIndexToAgentId[index] = blackboardModule.owner.id;
                    archetypeModule.AddTag(TagHelper.DEPLOY);
                    archetypeModule.RemoveTag(TagHelper.SLEEP);
                }
                else
                {
                    // When every preferred cover is taken, the agent still loses SLEEP but gets no
                    // DEPLOY tag.
                    archetypeModule.RemoveTag(TagHelper.SLEEP);
                }
            }
        }
       
        public override void Step()
        {
        }

        public override bool Complete()
        {
            return true;
        }
        
        /// <summary>
        /// Returns the cached module for the agent, calling GetModule only on the first request for
        /// each id.
        /// </summary>
        private T GetModuleFromAgent<T>(Agent target, Dictionary<uint, T> dictionary) where T : AbstractModule
        {
            if (!dictionary.ContainsKey(target.id))
            {
                dictionary[target.id] = target.GetModule<T>();
            }
            return dictionary[target.id];
        }
    }
}
