/*
 * Flavour that fires an animation trigger and stays active until a named animation state ends.
 * Initialize caches each agent's animation module by id. Evaluate binds AnimationEndedHandler for
 * the state named by parameter 1, then fires the trigger named by parameter 0. The handler
 * terminates the flavour for the module's owner.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;

namespace Fentanor.AI.FSM.Flavour
{
    public class PlayAndWaitAnimationFSMFlavour : AbstractFSMFlavour
    {
        public override void Initialize()
        {
            // Agent
            if (!_animation.ContainsKey(currentAgent.id)) _animation[currentAgent.id] = currentAgent.GetModule<AnimationModule>();
        }
        public override void Evaluate()
        {
            // The handler is bound before the trigger fires, so it is already in place when the
            // state starts.
            _animation[currentAgent.id].BindAnimationStateEnded(AccessData<string>(GetParametersSymbol(1)), AnimationEndedHandler);
            _animation[currentAgent.id].Trigger(AccessData<string>(GetParametersSymbol(0)));
        }
        public void AnimationEndedHandler(AnimationModule animation, int hash, string name)
        {
            TerminateFor(animation.owner);
            // The state name is read through the owner agent, the same parameter that Evaluate
            // used, so the unbind matches the earlier bind.
            animation.UnbindAnimationStateEnded(AccessData<string>(animation.owner, GetParametersSymbol(1)), AnimationEndedHandler);
        }
        public override AbstractFSMFlavour Clone()
        {
            return (new PlayAndWaitAnimationFSMFlavour());
        }
        private Dictionary<uint, AnimationModule> _animation = new Dictionary<uint, AnimationModule>();
    }
}
