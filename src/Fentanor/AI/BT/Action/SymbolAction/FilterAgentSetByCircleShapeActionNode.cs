/*
 * Keeps the agents of the set in parameter 0 that lie strictly within the radius in parameter 1 of
 * an origin, and writes them in order to output 0. The origin is the position of an Agent or a
 * Vector3 in the optional parameter 2; otherwise it is the current agent's position. Distance is
 * measured in full 3D, height included.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class FilterAgentSetByCircleShapeActionNode : FilterAgentSetByTeamActionNode {
        public override AbstractBehaviourNode Clone(){
            return new FilterAgentSetByCircleShapeActionNode();
        }
        public override bool Complete(){
            // The radius is squared once so each agent can be tested with SqrMagnitude. For
            // example, radius 5 gives 25: an agent at distance 4 (squared 16) is kept, and one at
            // exactly 5 is not.
            float radius = Mathf.Pow(AccessData<float>(GetParametersSymbol(1)),2.0f);
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            List<Agent> filteredList = new List<Agent>();
            Vector3 origin;
            if(ParametersExist(2) && HasData<Agent>(GetParametersSymbol(2) )) origin = AccessData<Agent>(GetParametersSymbol(2)).actor.position;
            else if(ParametersExist(2) && HasData<Vector3>(GetParametersSymbol(2))) origin = AccessData<Vector3>(GetParametersSymbol(2));
            else origin = currentAgent.actor.position;
            for(int i=0; i<agentSet.Count; i++){
                if(Vector3.SqrMagnitude(agentSet[i].actor.position - origin) < radius) filteredList.Add(agentSet[i]);
            }
            UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(filteredList));
            return true;
        }
    }

}
