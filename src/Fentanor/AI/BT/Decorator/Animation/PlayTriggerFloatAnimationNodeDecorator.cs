/*
 * Sets a named float animation parameter on the running agent once at initialization, with the
 * name in parameter 0 and the float value in parameter 1. It shares the inherited module cache and
 * the inherited IsInterrupt, which always returns false.
 */
using Fentanor.AI.Core.Msa.Module;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;

namespace Fentanor.AI.BT.Decorator.Animation
{
    public class PlayTriggerFloatAnimationNodeDecorator : PlayTriggerAnimationNodeDecorator
    {
        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new PlayTriggerFloatAnimationNodeDecorator();
        }

        public override void Initialize()
        {
            if (!_agentIdToAnimation.ContainsKey(this.currentAgent.id))
                _agentIdToAnimation[this.currentAgent.id] = base.currentAgent.GetModule<AnimationModule>();

            _agentIdToAnimation[this.currentAgent.id].SetFloat(base.AccessData<string>(GetParametersSymbol(0)), base.AccessData<float>(GetParametersSymbol(1)));
        }
    }
}
