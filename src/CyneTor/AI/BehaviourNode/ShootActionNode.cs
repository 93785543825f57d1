/*
 * Fires the current agent's weapon at a target on a fixed interval. Start fails at once if
 * ExecuteMagazineEmpty returns true; otherwise it records the target from parameter 0 for this
 * agent. Each Step checks that the target is still present and alive and turns the agent toward
 * it, and fails and resets the weapon's shot count if not. Complete adds the update delta to the
 * WeaponModule's shootTime and, once an interval has passed, produces a shot and returns true.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Helper;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class ShootActionNode : AbstractGenericActionNode<LocomotionModule, WeaponModule, HealthModule, AnimationModule>
    {
        /// <summary>
        /// Holds the target per agent id, so one node instance keeps a separate target for each
        /// agent that runs it.
        /// </summary>
        private Dictionary<uint, Agent> _agentIdToTarget = new Dictionary<uint, Agent>();
        
        public ShootActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new ShootActionNode();
        }
        
        public override void Start()
        {
            BindTreeInteruption(currentAgent);
            GetModuleFromAgent(currentAgent, out WeaponModule weaponModule);
            GetModuleFromAgent(currentAgent, out AnimationModule animationModule);
            if (weaponModule.ExecuteMagazineEmpty())
            {
                weaponModule.shootCount = 0;
                animationModule.SetBool(AnimatorHelper.BOOL_SHOOTING, false);
                Fail();
                return;
            }
            
            animationModule.SetFloat(AnimatorHelper.FLOAT_SHOOTING_RATE, weaponModule.weapon.shootingRate);
            _agentIdToTarget[currentAgent.id] = AccessData<Agent>(GetParametersSymbol(0));
            // At the start of a burst the timer is pulled back by one update delta, cancelling the
            // delta that the first Complete call adds. For example, shootTime 0 and delta 0.1 give
            // -0.1, then 0.0 after the first Complete.
            if (weaponModule.shootCount == 0)
            {
                weaponModule.shootTime -= weaponModule.owner.environment.updateDeltaTime;
            }
        }

        public override void Step()
        {
            if (_agentIdToTarget[currentAgent.id] != null && _agentIdToTarget[currentAgent.id].environment != null)
            {
                GetModuleFromAgent(_agentIdToTarget[currentAgent.id], out HealthModule targetHealthModule);
                if (targetHealthModule == null || !targetHealthModule.isAlive)
                {
                    GetModuleFromAgent(currentAgent, out WeaponModule weaponModule);
                    weaponModule.shootCount = 0;
                    weaponModule.shotFailed.Execute(weaponModule);
                    GetModuleFromAgent(currentAgent, out AnimationModule animationModule);
                    animationModule.SetBool(AnimatorHelper.BOOL_SHOOTING, false);
                    Fail();
                    return;
                }
                GetModuleFromAgent(currentAgent, out LocomotionModule locomotionModule);
                // The agent only turns toward the target while the environment still holds it.
                if (_currentAgent.environment.HasAgent(_agentIdToTarget[currentAgent.id]))
                {
                    locomotionModule.LookAt(_agentIdToTarget[currentAgent.id]);
                }
            }
            else
            {
                GetModuleFromAgent(currentAgent, out WeaponModule weaponModule);
                weaponModule.shootCount = 0;
                weaponModule.shotFailed.Execute(weaponModule);
                Fail();
            }
        }

        public override void Interrupt()
        {
            GetModuleFromAgent(currentAgent, out WeaponModule weaponModule);
            GetModuleFromAgent(currentAgent, out AnimationModule animationModule);
            animationModule.SetBool(AnimatorHelper.BOOL_SHOOTING, false);
            weaponModule.shootCount = 0;
            // An interrupt also clears the shot timer, so the next burst starts its interval from
            // zero.
            weaponModule.shootTime = 0;
            weaponModule.shotFailed.Execute(weaponModule);
        }

        public override bool Complete()
        {
            GetModuleFromAgent(currentAgent, out WeaponModule weaponModule);
            weaponModule.shootTime += weaponModule.owner.environment.updateDeltaTime;
            // A shot fires when the accumulated time reaches the weapon's interval, and
            // subtracting the interval keeps the remainder. For example, interval 0.5 and delta
            // 0.2 give 0.2, 0.4 and 0.6, then a shot, with 0.1 carried forward.
            bool isShooting = weaponModule.shootTime >= weaponModule.weapon.shootTime;
            if (isShooting)
            {
                weaponModule.shootTime -= weaponModule.weapon.shootTime;
                Agent target = _agentIdToTarget[currentAgent.id];
                var newDamage = weaponModule.weapon.GetDamageFromDistance(Vector3.Distance(currentAgent.actor.position, target.actor.position));
                // Output 0 receives the damage scaled by the distance to the target, and output 1
                // receives whether this shot is critical.
                UpdateData(GetOutputSymbol(0), newDamage);
                UpdateData(GetOutputSymbol(1), weaponModule.isCurrentShotCritical);
                weaponModule.currentMagazineSize--;
                weaponModule.shootCount++;
                weaponModule.shot.Execute(weaponModule);
            }
            return isShooting;
        }
    }
}
