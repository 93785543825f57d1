/*
 * Fires a named animation trigger on the running agent once, when the decorator initializes, and
 * never interrupts the tree. The agent's animation module is cached by agent id in a protected
 * dictionary. The Int, Float and Bool subclasses reuse that dictionary and replace only the call
 * made on the module.
 */
using Fentanor.AI.Core.Msa.Module;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;
using System.Collections.Generic;

namespace Fentanor.AI.BT.Decorator.Animation
{
    public class PlayTriggerAnimationNodeDecorator : AbstractBehaviourNodeDecorator
    {
        /// <summary>
        /// List of the animation modules per agent in the environment
        /// </summary>
        protected Dictionary<uint, AnimationModule> _agentIdToAnimation = new Dictionary<uint, AnimationModule>();

        public override AbstractBehaviourNodeDecorator Clone()
        {
            return new PlayTriggerAnimationNodeDecorator();
        }

        public override void Initialize()
        {
            if (!_agentIdToAnimation.ContainsKey(this.currentAgent.id))
                _agentIdToAnimation[this.currentAgent.id] = base.currentAgent.GetModule<AnimationModule>();

            _agentIdToAnimation[this.currentAgent.id].Trigger(base.AccessData<string>(GetParametersSymbol(0)));
        }

        public override bool IsInterrupt()
        {
            return false;
        }
    }
}
