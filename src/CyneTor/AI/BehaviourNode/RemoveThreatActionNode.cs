/*
 * Follows the same flow as GenerateThreatActionNode, but ApplyAction subtracts the delta from the
 * base threat.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class RemoveThreatActionNode : GenerateThreatActionNode
    {
        public RemoveThreatActionNode() { }

        public override AbstractBehaviourNode Clone()
        {
            return new RemoveThreatActionNode();
        }

        protected override void ApplyAction(ThreatModule threatModule, float deltaThreat)
        {
            // Example: a base threat of 5 with deltaThreat 2 becomes 3.
            threatModule.threats[currentAgent.id].SetBaseThreat(threatModule.threats[currentAgent.id].baseThreat - deltaThreat);
        }
    }
}
