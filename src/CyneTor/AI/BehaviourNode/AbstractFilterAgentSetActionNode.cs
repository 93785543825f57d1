/*
 * Base class for filter nodes that work with a module type T. Start fetches the AgentSet from
 * parameter symbol 0 and calls the SetParams hook, so a subclass can load its own parameters
 * first. It calls Fail when the set holds no agents. Subclasses decide per agent through IsValid,
 * and Complete always returns true.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;

namespace CyneTor.AI.BehaviourNode
{
    public abstract class AbstractFilterAgentSetActionNode<T> : AbstractGenericActionNode<T>
        where T : AbstractModule
    {
        protected AbstractFilterAgentSetActionNode() : base() { }

        public abstract bool IsValid(Agent agent);

        public override void Start()
        {
            AgentSet agents = AccessData<AgentSet>(GetParametersSymbol(0));
            SetParams();
            agents.Where(IsValid);
            if (agents.Count == 0)
            {
                Fail();
                return;
            }
        }

        public virtual void SetParams() { }

        public override bool Complete()
        {
            return true;
        }
    }
}
