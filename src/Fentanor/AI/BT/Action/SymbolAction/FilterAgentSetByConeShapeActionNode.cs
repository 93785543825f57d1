/*
 * Keeps the agents of the set in parameter 0 that lie inside a flat cone, and writes them to
 * output 0. The cone's apex is an origin: the Agent or Vector3 in the optional parameter 4, else
 * the current agent. It points toward the position in parameter 1, opens by the full angle in
 * degrees from parameter 2, and reaches as far as the radius in parameter 3. Only x and z are
 * compared, so height is ignored.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class FilterAgentSetByConeShapeActionNode : FilterAgentSetByTeamActionNode {
        public override AbstractBehaviourNode Clone(){
            return new FilterAgentSetByConeShapeActionNode();
        }
        public override bool Complete(){
            Vector3 direction = HasData<Agent>(GetParametersSymbol(1) )? AccessData<Agent>(GetParametersSymbol(1)).actor.position : AccessData<Vector3>(GetParametersSymbol(1));
            // Converts degrees to radians, since 0.017453292 is pi/180. For example, 90 becomes
            // about 1.571.
            float angle = 0.017453292f * AccessData<float>(GetParametersSymbol(2));
            float radius = AccessData<float>(GetParametersSymbol(3));
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            Vector3 origin;
            if(ParametersExist(4) && HasData<Agent>(GetParametersSymbol(4) )) origin = AccessData<Agent>(GetParametersSymbol(4)).actor.position;
            else if(ParametersExist(4) && HasData<Vector3>(GetParametersSymbol(4))) origin = AccessData<Vector3>(GetParametersSymbol(4));
            else origin = currentAgent.actor.position;
            Vector2 o = new Vector2(origin.x,origin.z);
            Vector2 d = new Vector2(direction.x,direction.z);
            List<Agent> filteredList = new List<Agent>();
            for(int i=0; i<agentSet.Count; i++){
                Vector2 m = new Vector2(agentSet[i].actor.position.x,agentSet[i].actor.position.z);
                Vector2 om = m-o;
                // Parameter 1 is a point, not a direction, so the cone's axis is the vector from
                // the origin to that point.
                Vector2 od = d-o;
                // Acos of the dot product of two unit vectors gives the unsigned angle between
                // them. Comparing it with half the aperture therefore covers both sides of the
                // axis: a 90 degree cone keeps agents up to 45 degrees off the axis.
                float a = Mathf.Acos(Vector2.Dot(om.normalized,od.normalized));
                // The radius is squared to compare it with sqrMagnitude. Both limits are strict.
                if(om.sqrMagnitude < radius*radius && a < angle*0.5f){
                    filteredList.Add(agentSet[i]);
                }
            }
            UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(filteredList));
            return true;
        }
    }

}
