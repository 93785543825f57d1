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
    /// Turns the running agent's shooting fx on or off from the bool in parameter 0.
    /// </summary>
    public class PlayShootingFxActionNode : AbstractGenericActionNode<WeaponFxModule>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:PlayShootingFxActionNode"/>
        /// class.
        /// </summary>
        public PlayShootingFxActionNode() : base()
        {
        }

        /// <summary>
        /// Clone this instance.
        /// </summary>
        /// <returns></returns>
        public override AbstractBehaviourNode Clone()
        {
            return new PlayShootingFxActionNode();
        }

        /// <summary>
        /// Starts and initializes the logic.
        /// </summary>
        public override void Start()
        {
            WeaponFxModule module;

            GetModuleFromAgent(_currentAgent, out module);
            // An agent without a WeaponFxModule is skipped silently.
            if (module != null)
            {
                // No tree bindings are made and Interrupt and Terminate are empty, so the state
                // set here remains until another call changes it.
                module.ActivateShootingFX(AccessData<bool>(GetParametersSymbol(0)));
            }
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
        }

        /// <summary>
        /// This node has just been terminated.
        /// </summary>
        public override void Terminate()
        {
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
