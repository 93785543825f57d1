/*
 * Base for nodes that switch the running agent's order module to the state given by the subclass's
 * orderState, finishing in the same tick the node is reached.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Enum;


namespace CyneTor.AI.BehaviourNode {
	public abstract class AbstractChangeOrderStateActionNode : AbstractGenericActionNode<OrderModule> {
		public abstract OrderStateEnum orderState { get; }
		
		protected AbstractChangeOrderStateActionNode() : base() {}
		
		public override void Start() {}

		public override void Step() {}

		public override bool Complete() {
			OrderModule orderModule;
			GetModuleFromAgent(currentAgent, out orderModule);
			orderModule.ChangeOrderState(orderState);
			return true;
		}
	}
}
