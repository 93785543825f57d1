/*
 * Complete writes a value of type T under a string key into the BlackboardModule of one agent or
 * of every agent in a set. Parameter 0 holds an AgentSet or an Agent, parameter 1 the key and
 * parameter 2 the value.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public class WriteDataToAgentBlackboardActionNode<T> : AbstractGenericActionNode<BlackboardModule>
    {
        public WriteDataToAgentBlackboardActionNode() : base() 
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new WriteDataToAgentBlackboardActionNode<T>();
        }

        public override void Start()
        {
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            AgentSet agentSet = null;
            Agent agent = null;
            // HasData decides which form parameter 0 holds; anything that is not an AgentSet is
            // read as a single Agent.
            if (HasData<AgentSet>(GetParametersSymbol(0)))
            {
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            }
            else
            {
                agent = AccessData<Agent>(GetParametersSymbol(0));
            }
            string key = AccessData<string>(GetParametersSymbol(1));
            T data = AccessData<T>(GetParametersSymbol(2));
            if (agentSet != null)
            {
                for (int i = 0; i < agentSet.Count; ++i)
                {
                    WriteInBlackboard(agentSet[i], key, data);
                }
            }
            else
            {
                WriteInBlackboard(agent, key, data);
            }
            return true;
        }

        void WriteInBlackboard(Agent agent, string key, T value)
        {
            BlackboardModule blackboardModule = agent.GetModule<BlackboardModule>();
            // A missing BlackboardModule is created and added to the agent. Because the assignment
            // sits inside the call, the module that is added is the same one written to below.
            if (blackboardModule == null) agent.AddModule<BlackboardModule>(blackboardModule = new BlackboardModule());
            blackboardModule.data.Set(key, value);
        }
    }
}
