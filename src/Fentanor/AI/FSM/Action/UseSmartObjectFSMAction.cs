/*
 * Two actions drive the running agent's smart object module, which is cached per agent id on first
 * Initialize. One uses a smart object and the other ceases one; both stop evaluation after a
 * single pass.
 */
using System;
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;

namespace Fentanor.AI.FSM.Action
{
    public class UseSmartObjectFSMAction : AbstractFSMAction
    {
        protected Dictionary<uint, SmartObjectModule> _agentIdToSmartObject = new Dictionary<uint, SmartObjectModule>();

		public override void Initialize()
		{
			if(!_agentIdToSmartObject.ContainsKey(currentAgent.id))
			{
                _agentIdToSmartObject[currentAgent.id] = currentAgent.GetModule<SmartObjectModule>();
			}
		}

		public override void Evaluate()
		{
            // The second parameter chooses how Use is called: false passes null as the second
            // argument, while true passes the string from the third parameter, which is read only
            // in that case.
            bool ceaseAll = AccessData<bool>(GetParametersSymbol(1));

            if(!ceaseAll) _agentIdToSmartObject[currentAgent.id].Use(AccessData<SmartObject>(GetParametersSymbol(0)), null);
            else _agentIdToSmartObject[currentAgent.id].Use(AccessData<SmartObject>(GetParametersSymbol(0)), AccessData<string>(GetParametersSymbol(2)));
            
            StopEvaluation();
		}

        public override AbstractFSMAction Clone()
        {
            return new UseSmartObjectFSMAction();
        }
    }

    public class CeaseSmartObjectFSMAction : UseSmartObjectFSMAction
    {
        public override void Evaluate()
        {
            // The first parameter may be a smart object or a string; the object form is checked
            // first, and with neither present no call is made but evaluation still stops.
            if(HasData<SmartObject>(GetParametersSymbol(0)))
            {
                _agentIdToSmartObject[currentAgent.id].Cease(AccessData<SmartObject>(GetParametersSymbol(0)));    
            }
            else if(HasData<string>(GetParametersSymbol(0)))
            {
                _agentIdToSmartObject[currentAgent.id].Cease(AccessData<string>(GetParametersSymbol(0)));
            }
            
            StopEvaluation();

        }

        public override AbstractFSMAction Clone()
        {
            return new CeaseSmartObjectFSMAction();
        }
    }
}
