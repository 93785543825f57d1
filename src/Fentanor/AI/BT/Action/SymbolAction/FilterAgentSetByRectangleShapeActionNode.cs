/*
 * Keeps the agents of the set in parameter 0 that lie inside a flat rectangle, and writes them to
 * output 0. The rectangle starts at an origin: the Agent or Vector3 in the optional parameter 4,
 * else the current agent. It is centred on the line toward the position in parameter 1, spans the
 * width in parameter 2 across that line, and extends the length in parameter 3 along it. Only x
 * and z are used.
 */
namespace Fentanor.AI.BT.Action.SymbolAction{
    using UnityEngine;
    using System;
    using System.Collections.Generic;
    using Fentanor.AI.Core.Msa;
    using Fentanor.AI.Core.Msa.Module;
    using Fentanor.AI.Core.Msa.Module.Tag;

    public class FilterAgentSetByRectangleShapeActionNode : FilterAgentSetByTeamActionNode {
        public override AbstractBehaviourNode Clone(){
            return new FilterAgentSetByRectangleShapeActionNode();
        }
        public override bool Complete(){
            Vector3 target = HasData<Agent>(GetParametersSymbol(1) )? AccessData<Agent>(GetParametersSymbol(1)).actor.position : AccessData<Vector3>(GetParametersSymbol(1));
            float width = AccessData<float>(GetParametersSymbol(2));
            float length = AccessData<float>(GetParametersSymbol(3));
            AgentSet agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            Vector3 origin;
            if(ParametersExist(4) && HasData<Agent>(GetParametersSymbol(4) )) origin = AccessData<Agent>(GetParametersSymbol(4)).actor.position;
            else if(ParametersExist(4) && HasData<Vector3>(GetParametersSymbol(4))) origin = AccessData<Vector3>(GetParametersSymbol(4));
            else origin = currentAgent.actor.position;
            Vector2 o = new Vector2(origin.x,origin.z);
            Vector2 t = new Vector2(target.x,target.z);
            // ot is the unit axis from the origin toward the target, and ot_ortho is ot turned a
            // quarter to the left.
            Vector2 ot = (t-o).normalized;
            Vector2 ot_ortho = new Vector2(-ot.y,ot.x).normalized;
            // a and c lie half a width to either side of the origin, and b and d are a and c moved
            // one length along the axis. For example, origin (0,0), target (10,0), width 4 and
            // length 6 give a (0,2), b (6,2), c (0,-2) and d (6,-2).
            Vector2 a = o+ot_ortho*(width*0.5f);
            Vector2 b = a+ot*length;
            Vector2 c = o-ot_ortho*(width*0.5f);
            Vector2 d = c+ot*length;
            List<Agent> filteredList = new List<Agent>();
            for(int i=0; i<agentSet.Count; i++){
                Vector2 m = new Vector2(agentSet[i].actor.position.x,agentSet[i].actor.position.z);
                Vector2 ab = b-a;
                Vector2 am = m-a;
                Vector2 bd = d-b;
                Vector2 bm = m-b;
                // A point is inside when its projection onto ab falls in [0, |ab|²] and its
                // projection onto bd falls in [0, |bd|²]; points on the edges count as inside. In
                // the example, m (3,0) gives abam 18 within [0,36] and bdbm 8 within [0,16], so it
                // is kept.
                float abam = Vector2.Dot(ab,am);
                if(0.0f <= abam){
                    float abab = Vector2.Dot(ab,ab);
                    if(abam <= abab){
                        float bdbm = Vector2.Dot(bd,bm);
                        if(0.0f <= bdbm){
                            float bdbd = Vector2.Dot(bd,bd);
                            if(bdbm <= bdbd){
                                filteredList.Add(agentSet[i]);
                            }
                        }
                    }
                }
            }
            UpdateData<AgentSet>(GetOutputSymbol(0),new AgentSet(filteredList));
            return true;
        }
    }

}
