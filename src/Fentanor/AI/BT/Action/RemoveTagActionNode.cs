/*
 * Removes a string tag from one agent's archetype module. Start picks the target from optional
 * parameter 1, falling back to the running agent, and caches that agent's module by id. Step
 * removes the tag named in parameter 0 and fails only when no module was cached for the target.
 * Unlike the add node, it binds no interrupt or terminate hooks, so nothing puts the tag back.
 */
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa;
using System.Collections.Generic;
using Tag = Fentanor.AI.Core.Msa.Module.Tag;

namespace Fentanor.AI.BT.Action
{
    /// <summary>
    /// Node Action: RemoveTag
    /// 
    /// <para>
    /// Parameters:
    ///			0: Tag                          (string)
    ///			1: Agent Target (optional)      (Agent) 
    /// </para>
    /// </summary>
    public class RemoveTagActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// List of the archetype modules per agent in the environment
        /// </summary>
        private Dictionary<uint, Tag.ArchetypeModule> _agentIdToArchetype = new Dictionary<uint, Tag.ArchetypeModule>();

        /// <summary>
        /// Agent targeted by this action
        /// </summary>
        private Agent _agentTarget = null;

        public override AbstractBehaviourNode Clone()
        {
            return new RemoveTagActionNode();
        }

        public override void Start()
        {
            if (base.ParametersExist(1) && base.HasData<Agent>(GetParametersSymbol(1)))
            {
                _agentTarget = base.AccessData<Agent>(GetParametersSymbol(1));
            }
            else
            {
                _agentTarget = _currentAgent;
            }

            // A module is cached only the first time an agent id is seen; later runs reuse it.
            if (!_agentIdToArchetype.ContainsKey(_agentTarget.id))
                _agentIdToArchetype[_agentTarget.id] = _agentTarget.GetModule<Tag.ArchetypeModule>();
        }

        public override void Step()
        {
            if (_agentIdToArchetype.ContainsKey(_agentTarget.id))
                _agentIdToArchetype[_agentTarget.id].RemoveTag(base.AccessData<string>(GetParametersSymbol(0)));
            else
                base.Fail();
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
