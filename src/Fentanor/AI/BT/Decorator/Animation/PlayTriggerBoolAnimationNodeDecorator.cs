/*
 * Sets a named boolean animation parameter on the running agent once at initialization, taking the
 * name from parameter 0 and the value from parameter 1. It reuses the base class's module cache
 * and inherits its IsInterrupt, which always returns false.
 */
using Fentanor.AI.Core.Msa.Module;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;

namespace Fentanor.AI.BT.Decorator.Animation
{
    public class PlayTriggerBoolAnimationNodeDecorator : PlayTriggerAnimationNodeDecorator
    {
        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new PlayTriggerBoolAnimationNodeDecorator();
        }

        public override void Initialize()
        {
            if (!_agentIdToAnimation.ContainsKey(this.currentAgent.id))
                _agentIdToAnimation[this.currentAgent.id] = base.currentAgent.GetModule<AnimationModule>();

            _agentIdToAnimation[this.currentAgent.id].SetBool(base.AccessData<string>(GetParametersSymbol(0)), base.AccessData<bool>(GetParametersSymbol(1)));
        }
    }
}
