/*
 * Writes the target agent of the current agent's parent, found through its FamilyModule, to output
 * 0. The parent's TargetModule is cached per current-agent id on the first Complete, so later
 * calls skip the FamilyModule lookup. An agent with no parent makes the node call Fail and return
 * false.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class GetOwnerTargetActionNode : AbstractGenericActionNode<FamilyModule>
    {
        /// <summary>
        /// Keyed by the current agent's id, but the stored value is the parent's TargetModule.
        /// </summary>
        private Dictionary<uint, TargetModule> _agentIdToTargetModule = new Dictionary<uint, TargetModule>();

        //-----------------------------------------------------------------------

        public GetOwnerTargetActionNode() {}

        //-----------------------------------------------------------------------

        public override AbstractBehaviourNode Clone()
        {
            return new GetOwnerTargetActionNode();
        }

        //-----------------------------------------------------------------------

        public override void Start()
        {
        }

        //-----------------------------------------------------------------------

        public override void Step()
        {
        }

        //-----------------------------------------------------------------------

        public override bool Complete()
        {
            // Once an entry is cached, a change of parent is not seen, because FamilyModule is
            // read only on a cache miss.
            if (!_agentIdToTargetModule.ContainsKey(currentAgent.id))
            {
                FamilyModule familyModule = null;
                GetModuleFromAgent(currentAgent, out familyModule);

                Agent parentAgent = familyModule.parent;
                if (parentAgent == null)
                {
                    // Nothing is cached on failure, so the parent is looked up again on the next
                    // Complete.
                    Fail();
                    return false;
                }

                _agentIdToTargetModule[currentAgent.id] = parentAgent.GetModule<TargetModule>();
            }

            TargetModule targetModule = _agentIdToTargetModule[currentAgent.id];
            // targetAgent is read on each call, so the output stays current even though the module
            // is cached.
            UpdateData(GetOutputSymbol(0), targetModule.targetAgent);
            return true;
        }
    }
}
