/*
 * Start caches the running agent's WeaponModule by agent id. Step reads that weapon's maxRange and
 * stores it on output symbol 0 on every step, and Complete returns true.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    public class WriteMaxRangeActionNode : ActionBehaviourNode
    {
        Dictionary<uint, WeaponModule> _agentIdToWeapon;

        public WriteMaxRangeActionNode() : base()
        {
            _agentIdToWeapon = new Dictionary<uint, WeaponModule>();
        }

        public override AbstractBehaviourNode Clone()
        {
            return new WriteMaxRangeActionNode();
        }

        public override void Start()
        {
            // The module is fetched only the first time this agent starts the node, and later
            // Starts reuse it; Step relies on Start having run for the current agent.
            if (!_agentIdToWeapon.ContainsKey(currentAgent.id))
            {
                _agentIdToWeapon[currentAgent.id] = currentAgent.GetModule<WeaponModule>();
            }
        }

        public override void Step()
        {
            UpdateData(GetOutputSymbol(0), _agentIdToWeapon[currentAgent.id].weapon.maxRange);
        }

        public override bool Complete()
        {
            return true;
        }
    }
}
