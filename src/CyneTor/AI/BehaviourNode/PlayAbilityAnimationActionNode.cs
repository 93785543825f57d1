/*
 * Fires the start trigger of an ability animation, passive when parameter 0 is true and active
 * otherwise, and completes at once. Start also binds tree interruption and termination. If the
 * tree is interrupted or terminated, Clean fires the matching End trigger so that the start is
 * paired with an end.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public class PlayAbilityAnimationActionNode : AbstractGenericActionNode<AnimationModule>
    {
        private readonly string ABILITY_ACTIVE_START_KEY = "Ability_Active_Start";
        private readonly string ABILITY_PASSIVE_START_KEY = "Ability_Passive_Start";
        private readonly string ABILITY_ACTIVE_END_KEY = "Ability_Active_End";
        private readonly string ABILITY_PASSIVE_END_KEY = "Ability_Passive_End";

        public override AbstractBehaviourNode Clone()
        {
            return new PlayAbilityAnimationActionNode();
        }

        public override void Start()
        {
            // These bindings come before the trigger is fired, so Interrupt and Terminate can
            // route to Clean for this agent.
            BindTreeInteruption(currentAgent);
            BindTreeTerminate(currentAgent);

            AnimationModule animationModule = null;
            GetModuleFromAgent(currentAgent, out animationModule);

            if (AccessData<bool>(GetParametersSymbol(0)))
            {
                animationModule.Trigger(ABILITY_PASSIVE_START_KEY);
            }
            else
            {
                animationModule.Trigger(ABILITY_ACTIVE_START_KEY);
            }
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            return true;
        }

        public override void Interrupt()
        {
            Clean();
        }

        public override void Terminate()
        {
            Clean();
        }

        /// <summary>
        /// Parameter 0 is read again here rather than remembered from Start. If the value changed
        /// in between, the End trigger for the other kind fires.
        /// </summary>
        private void Clean()
        {
            AnimationModule animationModule = null;
            GetModuleFromAgent(currentAgent, out animationModule);

            // Guards the case where the cached module for this agent is null, so the Trigger calls
            // are skipped instead of throwing.
            if (animationModule != null)
            {
                if (AccessData<bool>(GetParametersSymbol(0)))
                {
                    animationModule.Trigger(ABILITY_PASSIVE_END_KEY);
                }
                else
                {
                    animationModule.Trigger(ABILITY_ACTIVE_END_KEY);
                }
            }
        }
    }
}
