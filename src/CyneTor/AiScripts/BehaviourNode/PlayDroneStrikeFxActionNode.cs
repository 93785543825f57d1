/*
 * Starts the drone-strike ability effect on the current agent's own AbilityFxModule, at the ground
 * position from parameter 0. It stops that effect again if the tree interrupts or terminates the
 * node. Start binds both events before playing, and Complete returns true at once.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    public class PlayDroneStrikeFxActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        public PlayDroneStrikeFxActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PlayDroneStrikeFxActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption();
            BindTreeTerminate();
            Vector3 position = AccessData<Vector3>(GetParametersSymbol(0));
            float channelTime = AccessData<float>(GetParametersSymbol(1));

            AbilityFxModule fxModule;
            GetModuleFromAgent(_currentAgent, out fxModule);

            // Position a ground target in order to play Fx. 
            fxModule.PlayInGameFxBehaviour(
                FxEnum.DRONE_STRIKE,
                _currentAgent,
                -1,
                new object[]
                {
                    position,
                    channelTime
                }
            );
        }

        /// <summary>
        /// Stops by effect type only, on the same module that Start played on.
        /// </summary>
        private void StopFx()
        { 
            AbilityFxModule fxModule;
            GetModuleFromAgent(_currentAgent, out fxModule);
            fxModule.StopInGameFxBehaviour(FxEnum.DRONE_STRIKE);
        }

        public override void Step()
        { 
        }

        public override void Interrupt()
        {
            StopFx();
        }

        public override void Terminate()
        {
            StopFx();
        }

        // Always complete / true
        public override bool Complete()
        {
            return true;
        }
    }
}
