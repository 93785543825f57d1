/*
 * Flavour that switches the agent's animation pose to the one named by the first parameter's
 * string and terminates in the same evaluation. Initialize caches each agent's animation module by
 * id, so it must run for an agent before Evaluate does.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using System.Collections.Generic;

namespace Fentanor.AI.FSM.Flavour
{
    public class SwitchPoseAnimationFSMFlavour : AbstractFSMFlavour
    {
        public override void Initialize()
        {
            // Agent
            if (!_animation.ContainsKey(currentAgent.id)) _animation[currentAgent.id] = currentAgent.GetModule<AnimationModule>();
        }
        public override void Evaluate()
        {
            _animation[currentAgent.id].SwitchPose(AccessData<string>(GetParametersSymbol(0)));
            Terminate();
        }
        public override AbstractFSMFlavour Clone()
        {
            return (new SwitchPoseAnimationFSMFlavour());
        }
        private Dictionary<uint, AnimationModule> _animation = new Dictionary<uint, AnimationModule>();
    }
}
