/*
 * Waits until the agent's WeaponModule raises magazineEmpty. Start subscribes OnMagazineEmpty and
 * resets this agent's flag, and Complete stays false until the callback flips the flag for the
 * module's owner; the callback also unsubscribes itself.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class WaitWeaponMagazineEndActionNode : AbstractGenericActionNode<WeaponModule>
    {
        /// <summary>
        /// Keeps a completion flag per agent id, since one node instance may serve several agents.
        /// </summary>
        private Dictionary<uint, bool> _agentIdToCompletion = new Dictionary<uint, bool>();

        public WaitWeaponMagazineEndActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new WaitWeaponMagazineEndActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption();
            GetModuleFromAgent(currentAgent, out WeaponModule weaponModule);
            weaponModule.magazineEmpty.Bind(OnMagazineEmpty);
            _agentIdToCompletion[currentAgent.id] = false;
        }
        
        public override void Step()
        {
        }

        public override bool Complete()
        {
            return _agentIdToCompletion[currentAgent.id];
        }

        public override void Interrupt()
        {
            GetModuleFromAgent(currentAgent, out WeaponModule weaponModule);
            // An interrupt raises magazineEmpty itself, then removes the subscription only if it
            // is still bound after that.
            weaponModule.magazineEmpty.Execute(weaponModule);
            if (weaponModule.magazineEmpty.HasCallback(OnMagazineEmpty))
            {
                weaponModule.magazineEmpty.Unbind(OnMagazineEmpty);
            }
        }
        
        private void OnMagazineEmpty(WeaponModule weaponModule)
        {
            weaponModule.magazineEmpty.Unbind(OnMagazineEmpty);
            _agentIdToCompletion[weaponModule.owner.id] = true;
        }
    }
}
