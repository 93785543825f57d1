using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    /// <summary>
    /// Plays the SENTRY_BULLET fx on the running agent. It is stopped only through the tree
    /// interruption and termination bindings.
    /// </summary>
    public class PlaySentryBulletFxActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PlaySentryBulletFxActionNode"/>
        /// class.
        /// </summary>
        public PlaySentryBulletFxActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new PlaySentryBulletFxActionNode();
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();

            // Parameters 0 to 2 are width, length and the lifetime value passed to the module.
            float width = AccessData<float>(GetParametersSymbol(0));
            float length = AccessData<float>(GetParametersSymbol(1));
            float lifetimeLockValue = AccessData<float>(GetParametersSymbol(2));
            AbilityFxModule module;

            GetModuleFromAgent(_currentAgent, out module);

            // Only width and length go in the extra arguments, in that order.
            module.PlayInGameFxBehaviour(FxEnum.SENTRY_BULLET, _currentAgent, lifetimeLockValue, new object[] { width, length });
        }

        /// <summary>
        /// Stops the fx.
        /// </summary>
        private void StopFx()
        {
            AbilityFxModule module;

            GetModuleFromAgent(_currentAgent, out module);
            // The fx is identified by its type alone, so this stops the SENTRY_BULLET fx on the
            // running agent whichever node started it.
            module.StopInGameFxBehaviour(FxEnum.SENTRY_BULLET);
        }

        /// <summary>
        /// Updates the logic as long as Complete returns false.
        /// </summary>
        public override void Step()
        {
        }

        /// <summary>
        /// This node has just been interrupted.
        /// </summary>
        public override void Interrupt()
        {
            StopFx();
        }

        /// <summary>
        /// This node has just been terminated.
        /// </summary>
        public override void Terminate()
        {
            // Complete returns true at once, so this stop depends on the binding made in Start.
            StopFx();
        }

        /// <summary>
        /// Updates the logic after the Step function has been called.
        /// </summary>
        public override bool Complete()
        {
            return true;
        }
    }
}
