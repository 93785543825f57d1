/*
 * Adds a tag to every agent of an agent set while the node runs, and removes it again when the
 * tree is interrupted or terminated. Start caches each agent's ArchetypeModule by agent id and
 * binds the node to interruption and termination of the current agent's tree. Step adds the tag
 * named by parameter 0 to each cached module. Interrupt and Terminate remove that tag. The set in
 * parameter 1 is reread in every call, and Step calls Fail for any agent in it that Start did not
 * cache.
 */
namespace Fentanor.AI.BT.Action{
    using UnityEngine;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class AddTagAgentSetActionNode : ActionBehaviourNode {
        /// <summary>
        /// Maps agent id to its archetype module. Entries are added only in Start and never
        /// removed, so the cache outlives a single run of the node. A null value means the agent
        /// had no module, and that agent is then skipped.
        /// </summary>
        private Dictionary<uint, ArchetypeModule> _agentIdToArchetype = new Dictionary<uint, ArchetypeModule>();
        public override AbstractBehaviourNode Clone(){
            return new AddTagAgentSetActionNode();
        }
        public override void Start(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(1));
            foreach(Agent agent in agentSet.agents){
                // The key check keeps the module cached first for an id when Start runs again.
                if(!_agentIdToArchetype.ContainsKey(agent.id)){
                    _agentIdToArchetype[agent.id] = agent.GetModule<ArchetypeModule>();
                }
            }
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);
        }
        public override void Step(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(1));
            foreach(Agent agent in agentSet.agents){
                if(_agentIdToArchetype.ContainsKey(agent.id)){
                    if(_agentIdToArchetype[agent.id] != null )_agentIdToArchetype[agent.id].AddTag(AccessData<string>(GetParametersSymbol(0)));
                }
                else{
                    Fail();
                }
            }
        }
        public override bool Complete(){
            return true;
        }
        public override void Interrupt(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(1));
            foreach(Agent agent in agentSet.agents){
                if(_agentIdToArchetype.ContainsKey(agent.id) && _agentIdToArchetype[agent.id] != null) _agentIdToArchetype[agent.id].RemoveTag(AccessData<string>(GetParametersSymbol(0)));
            }
        }
        public override void Terminate(){
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(1));
            foreach(Agent agent in agentSet.agents){
                if(_agentIdToArchetype.ContainsKey(agent.id) && _agentIdToArchetype[agent.id] != null) _agentIdToArchetype[agent.id].RemoveTag(AccessData<string>(GetParametersSymbol(0)));
            }
        }
    }

}
