/*
 * A variant of GenerateThreatActionNode whose per-module action replaces the base one.
 */
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;

namespace CyneTor.AI.BehaviourNode
{
    public class SetThreatActionNode : GenerateThreatActionNode
    {
        public SetThreatActionNode()
        {
        }

        public override AbstractBehaviourNode Clone()
        {
            return new SetThreatActionNode();
        }

        /// <summary>
        /// Sets the base threat that the given module holds for the current agent to the given
        /// value.
        /// </summary>
        protected override void ApplyAction(ThreatModule threatModule, float threat)
        {
            threatModule.threats[currentAgent.id].SetBaseThreat(threat);
        }
    }
}
