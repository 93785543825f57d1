/*
 * Removes a string tag from each agent in an AgentSet. Start caches each member's archetype module
 * by agent id. Step reads the set again from parameter 1 and removes the tag in parameter 0 from
 * each agent whose cached module is not null.
 */
using Fentanor.AI.Core.Msa.Module;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Tag = Fentanor.AI.Core.Msa.Module.Tag;

namespace Fentanor.AI.BT.Action
{
    /// <summary>
    /// Node Action: RemoveTag
    /// 
    /// <para>
    /// Parameters:
    ///			0: Tag                 (string)
    ///			1: AgentSet Target     (AgentSet)
    /// </para>
    /// </summary>
    public class RemoveTagAgentSetActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// List of the archetype modules per agent in the environment
        /// </summary>
        private Dictionary<uint, Tag.ArchetypeModule> _agentIdToArchetype = new Dictionary<uint, Tag.ArchetypeModule>();

        public override AbstractBehaviourNode Clone()
        {
            return new RemoveTagAgentSetActionNode();
        }

        public override void Start()
        {
            foreach (Agent q in base.AccessData<AgentSet>(GetParametersSymbol(1)).agents)
            {
                if (!_agentIdToArchetype.ContainsKey(q.id)) _agentIdToArchetype[q.id] = q.GetModule<Tag.ArchetypeModule>();
            }
        }

        public override void Step()
        {
            foreach (Agent q in base.AccessData<AgentSet>(GetParametersSymbol(1)).agents)
            {
                // An agent that joined the set after Start has no cached entry, so Fail is called
                // for it while the loop goes on to the remaining agents.
                if (_agentIdToArchetype.ContainsKey(q.id))
                {
                    // A null cached module is skipped without calling Fail.
                    if (_agentIdToArchetype[q.id] != null) _agentIdToArchetype[q.id].RemoveTag(base.AccessData<string>(GetParametersSymbol(0)));
                }
                else
                {
                    base.Fail();
                }
            }
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
