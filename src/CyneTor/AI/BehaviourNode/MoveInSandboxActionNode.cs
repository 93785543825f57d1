/*
 * Orders an agent to move, in Start. It writes the Vector3 in parameter 1 as TARGET_POSITION on
 * the agent's blackboard, then adds the MOVE tag to its ArchetypeModule. The agent is parameter 0
 * if it holds an Agent, otherwise the current agent. Complete returns true, so the node does not
 * wait for arrival.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class MoveInSandboxActionNode : AbstractGenericActionNode<BlackboardModule, ArchetypeModule>
    {
        public MoveInSandboxActionNode() { }

        public override AbstractBehaviourNode Clone()
        {
            return new MoveInSandboxActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
            Agent agent = currentAgent;
            if (HasData<Agent>(GetParametersSymbol(0)))
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }
            
            BlackboardModule blackboardModule = null;
            ArchetypeModule archetypeModule = null;
            GetModuleFromAgent(agent, out blackboardModule);
            GetModuleFromAgent(agent, out archetypeModule);

            Vector3 targetPosition = AccessData<Vector3>(GetParametersSymbol(1));

            // Written before the tag is added, so the blackboard already holds the target by the
            // time MOVE is on the agent.
            blackboardModule.data.Set(BlackboardHelper.TARGET_POSITION, targetPosition);

            archetypeModule.AddTag(TagHelper.MOVE);
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {

        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            return true;
        }
    }
}
