/*
 * Fires the trigger that ends an ability animation on the current agent: the passive trigger when
 * parameter 0 reads true, the active one otherwise. All of its work happens in Start, and it
 * reports completion at once without waiting for the animation.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace CyneTor.AI.BehaviourNode
{
    public class EndAbilityAnimationActionNode : AbstractGenericActionNode<AnimationModule>
    {
        private readonly string ABILITY_ACTIVE_END_KEY = "Ability_Active_End";
        private readonly string ABILITY_PASSIVE_END_KEY = "Ability_Passive_End";

        public override AbstractBehaviourNode Clone()
        {
            return new EndAbilityAnimationActionNode();
        }

        public override void Start()
        {
            AnimationModule animationModule = null;
            GetModuleFromAgent(currentAgent, out animationModule);

            // Parameter 0 is read with AccessData and no HasData check, unlike the pose node, so
            // it must be present.
            if (AccessData<bool>(GetParametersSymbol(0)))
            {
                animationModule.Trigger(ABILITY_PASSIVE_END_KEY);
            }
            else
            {
                animationModule.Trigger(ABILITY_ACTIVE_END_KEY);
            }
        }

        public override void Step()
        {
        }

        /// <summary>
        /// Completion does not depend on the animation; firing the trigger is the whole effect.
        /// </summary>
        public override bool Complete()
        {
            return true;
        }
    }
}
