/*
 * Two nodes that read and write the mainAgent of the running agent's order module, each completing
 * in the tick it is reached. The getter copies mainAgent to output 0, and the setter stores the
 * Agent from parameter 0.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;


namespace CyneTor.AI.BehaviourNode {
	public class GetOrderMainAgentActionNode : AbstractGenericActionNode<OrderModule> {
		
		public GetOrderMainAgentActionNode() : base() { }
		public override AbstractBehaviourNode Clone() { return new GetOrderMainAgentActionNode(); }

		public override void Start() {}

		public override void Step() {}

		public override bool Complete() {
			OrderModule orderModule = null;
			GetModuleFromAgent(currentAgent, out orderModule);

			// Output 0 receives whatever mainAgent currently holds, including null.
			UpdateData<Agent>(GetOutputSymbol(0), orderModule.mainAgent);

			return true;
		}
	}

	public class SetOrderMainAgentActionNode : AbstractGenericActionNode<OrderModule> {
		
		public SetOrderMainAgentActionNode() : base() { }
		public override AbstractBehaviourNode Clone() { return new SetOrderMainAgentActionNode(); }

		public override void Start() {}

		public override void Step() {}

		public override bool Complete() {
			OrderModule orderModule = null;
			GetModuleFromAgent(currentAgent, out orderModule);

			orderModule.mainAgent = AccessData<Agent>(GetParametersSymbol(0));
			
			return true;
		}
	}
}
