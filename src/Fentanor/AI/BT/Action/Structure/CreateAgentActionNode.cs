/*
 * Loads a prefab from Resources by the name in parameter 0, instantiates it at a position taken
 * from parameter 2, and stores the new object's AgentController under the calling agent's id.
 * Complete then waits until that controller exposes an agent attached to an environment. At that
 * point it can add the new agent to the caller's team and write it to output 0. Any exception
 * during creation is logged, marks the node complete and calls Fail(), so the node ends without an
 * output.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Debug;
using Zaltazo.Logger;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fentanor.AI.BT.Action.Structure
{
    public class CreateAgentActionNode : ActionBehaviourNode
    {
        /// <summary>
        /// Set to true only by the failure path in Start, which lets Complete finish even though no
        /// agent was created.
        /// </summary>
        private Dictionary<uint, bool> _agentToComplete = new Dictionary<uint, bool>();
        /// <summary>
        /// Controller of the instance spawned for each calling agent. It is null before
        /// instantiation succeeds and after a failure.
        /// </summary>
        private Dictionary<uint, AgentController> _agentIdToAgentController = new Dictionary<uint, AgentController>();
        
        #region Implementation of AbstractBehaviourNode
        
        /*
         * Parameters:
         *  - Resource name -> string
         *  - Build team -> boolean (optional)
         *  - Position to put the new agent -> Vector3 or Agent or SmartObject
         * 
         * Outputs:
         *  - Instantiate agent -> Agent
         */
        
        public override AbstractBehaviourNode Clone()
        {
            return new CreateAgentActionNode();
        }

        #endregion
        #region Implementation of ActionBehaviourNode

        public override void Start()
        {
            // Both entries are reset on every Start so that a controller from an earlier run is
            // never reported again.
            _agentIdToAgentController[currentAgent.id] = null;
            _agentToComplete[currentAgent.id] = false;
            string ressName = AccessData<string>(GetParametersSymbol(0));
            try
            {
                // Parameter 2 is checked as a Vector3, then an Agent, then a SmartObject. If it
                // matches none of these, the spawn point stays at the origin.
                Vector3 position = new Vector3();
                if(HasData<Vector3>(GetParametersSymbol(2))) position = AccessData<Vector3>(GetParametersSymbol(2));
                else if(HasData<Agent>(GetParametersSymbol(2))) position = AccessData<Agent>(GetParametersSymbol(2)).actor.position;
                else if(HasData<SmartObject>(GetParametersSymbol(2))) position = AccessData<SmartObject>(GetParametersSymbol(2)).position;
               
                // Resources.Load returns null for an unknown name, and Instantiate then throws;
                // the catch below turns that into a failure.
                GameObject obj = Resources.Load<GameObject>(ressName);
                GameObject inst = Object.Instantiate(obj, position, Quaternion.identity);
                AgentController agentController = inst.GetComponent<AgentController>();
                _agentIdToAgentController[currentAgent.id] = agentController;
            }
            catch (Exception e)
            {
                ZaltazoLogger.PushException(FentanorLog.KEY, FentanorLogType.BEHAVIOUR, "(CreateAgentActionNode.Start) Can't instantiate GameObject", "Can not instantiate GameObject " + ressName + "\n " + e.Message);
                _agentIdToAgentController[currentAgent.id] = null;
                _agentToComplete[currentAgent.id] = true;
                Fail();
            }
        }

        public override void Step()
        {
            // nothing to do
        }

        public override bool Complete()
        {
            // The new agent is handed out only once it has an environment. Until then, Complete
            // returns the failure flag, which is false after a successful Start, so the node keeps
            // waiting.
            if (_agentIdToAgentController[currentAgent.id] != null && _agentIdToAgentController[currentAgent.id].agent != null &&
                _agentIdToAgentController[currentAgent.id].agent.environment != null)
            {
                Agent agent = _agentIdToAgentController[currentAgent.id].agent;
                // The team parameter is optional: if it is absent or false, the caller's team is
                // left unchanged.
                if (HasData<bool>(GetParametersSymbol(1)) && AccessData<bool>(GetParametersSymbol(1)))
                {
                    currentAgent.team.Add(agent);
                }

                // Output 0 is optional too and is written only when it exists.
                if (OutputExist(0))
                {
                    UpdateData<Agent>(GetOutputSymbol(0), agent);
                }
                return true;
            }
            return _agentToComplete[currentAgent.id];
        }

        #endregion
    }
}
