/*
 * Two order nodes that differ only in the state they switch to, COOLDOWN or SPLASH. The base
 * class's Complete applies that state.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AI.BehaviourNode;
using CyneTor.Enum;


namespace CyneTor.AI.BehaviourNode {
	public class StartOrderCooldownActionNode : AbstractChangeOrderStateActionNode {
		public override OrderStateEnum orderState => OrderStateEnum.COOLDOWN;
		
		
		public StartOrderCooldownActionNode() : base() {}
		public override AbstractBehaviourNode Clone() { return new StartOrderCooldownActionNode(); }
	}
	
	public class StartOrderSplashActionNode : AbstractChangeOrderStateActionNode {
		public override OrderStateEnum orderState => OrderStateEnum.SPLASH;
		
		
		public StartOrderSplashActionNode() : base() {}
		public override AbstractBehaviourNode Clone() { return new StartOrderSplashActionNode(); }
	}
}
