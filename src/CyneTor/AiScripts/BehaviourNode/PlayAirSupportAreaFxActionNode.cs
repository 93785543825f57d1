/*
 * Overrides GetAreaDirection so the rectangular area effect points from its center, which is the
 * agent position plus the offset, toward parameter 5, which may be an Agent or a Vector3.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace CyneTor.AiScripts.BehaviourNode
{
    public class PlayAirSupportAreaFxActionNode : PlayRectangularAreaFxActionNode
    {
        public PlayAirSupportAreaFxActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new PlayAirSupportAreaFxActionNode();
        }

        protected override void GetAreaDirection(Agent agent, ref Vector3 offset, out Vector2 dir)
        {
            // Center = Offset Vector + Actor Position
            Vector3 areaFxCenter = agent.actor.transform.position + offset;

            // Direction is between zone center and target agent
            Vector3 target = (HasData<Agent>(GetParametersSymbol(5)))
                ? AccessData<Agent>(GetParametersSymbol(5)).actor.transform.position
                : AccessData<Vector3>(GetParametersSymbol(5));
            // World x and z become the 2D x and y: center (1,0,2) and target (4,5,6) give (3,4),
            // and the height is dropped.
            dir.x = target.x - areaFxCenter.x;
            dir.y = target.z - areaFxCenter.z;
        }
    }
}
