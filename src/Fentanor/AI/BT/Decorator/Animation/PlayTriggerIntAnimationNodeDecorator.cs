/*
 * Sets a named integer animation parameter on the running agent once at initialization, with the
 * name in parameter 0 and the int value in parameter 1. It shares the inherited module cache and
 * the inherited IsInterrupt, which always returns false.
 */
using Fentanor.AI.Core.Msa.Module;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;

namespace Fentanor.AI.BT.Decorator.Animation
{
    public class PlayTriggerIntAnimationNodeDecorator : PlayTriggerAnimationNodeDecorator
    {
        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new PlayTriggerIntAnimationNodeDecorator();
        }

        public override void Initialize()
        {
            if (!_agentIdToAnimation.ContainsKey(this.currentAgent.id))
                _agentIdToAnimation[this.currentAgent.id] = base.currentAgent.GetModule<AnimationModule>();

            _agentIdToAnimation[this.currentAgent.id].SetInteger(base.AccessData<string>(GetParametersSymbol(0)), base.AccessData<int>(GetParametersSymbol(1)));
        }
    }

}
