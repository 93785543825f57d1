/*
 * Starts an ability effect on the agent in parameter 1, with the current agent as source. It
 * passes the ground distance, the offset and the unit direction from the effect center toward the
 * point in parameter 3. Parameter 0 gives the effect type through FxSymbolEnum, parameter 2 the
 * offset and parameter 4 the channel time. All the work happens in Start; Step is empty and
 * Complete returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AI.BehaviourNode;
using CyneTor.AiModule;
using CyneTor.Enum;
using CyneTor.SymbolEnum;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    /// <summary>
    /// Performs an in game Fx play represented as a projectile.
    /// Channel enabled.
    /// </summary>
    public class PlayAirSupportFxActionNode : AbstractGenericActionNode<AbilityFxModule>
    {
        public PlayAirSupportFxActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PlayAirSupportFxActionNode();
        }

        public override void Start()
        {
            FxEnum type = (AccessData<AbstractEnumSymbol>(GetParametersSymbol(0)) as FxSymbolEnum).CurrentEnum;
            Agent targetedAgent = AccessData<Agent>(GetParametersSymbol(1));
            Vector3 offset = AccessData<Vector3>(GetParametersSymbol(2));
            float channelTime = AccessData<float>(GetParametersSymbol(4));

            Vector3 dir;
            // The offset is passed by reference, but GetDirection only reads it.
            GetDirection(targetedAgent, ref offset, out dir);

            // Relay to target agent.
            AbilityFxModule fxModule;
            GetModuleFromAgent(targetedAgent, out fxModule);

            // Extra arguments come in the order distance, offset, direction. With center (0,0,0)
            // and target (3,7,4) they are 5, the offset and (0.6,0,0.8); if the target equals the
            // center, the distance is 0 and Unity's Normalize yields a zero vector.
            fxModule.PlayInGameFxBehaviour(
                type,
                _currentAgent,
                channelTime,
                new object[]
                {
                    dir.magnitude,
                    offset,
                    Vector3.Normalize(dir)
                }
            );
        }

        /// <summary>
        /// Virtual so a subclass can choose another target; the result always lies flat on the
        /// ground plane.
        /// </summary>
        protected virtual void GetDirection(Agent agent, ref Vector3 offset, out Vector3 dir)
        {
            // Center = Offset Vector + Actor Position
            Vector3 areaFxCenter = agent.actor.transform.position + offset;

            // Direction is between zone center and target
            Vector3 target = AccessData<Vector3>(GetParametersSymbol(3));
            dir.x = target.x - areaFxCenter.x;
            dir.z = target.z - areaFxCenter.z;
            // Zeroing y keeps height differences out of both the magnitude and the normalized
            // direction.
            dir.y = 0;
        }

        public override void Step()
        {
        }

        // Always complete / true for Play behaviours
        public override bool Complete()
        {
            return true;
        }
    }
}
