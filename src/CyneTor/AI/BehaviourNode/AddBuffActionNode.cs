/*
 * Adds a stat buff to one agent or to each agent of a set when the node completes, and removes it
 * again when the tree interrupts or terminates the node. Complete reads the buff settings from
 * parameter slots 1 to 6, makes sure a nonzero buff id is stored in output symbol 0, and applies
 * the buff to each target. Clean reads that same id back and removes it from the targets, so the
 * output symbol is what ties the two calls together.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module.Tag;
using CyneTor.AiModule;
using CyneTor.SymbolEnum;
using CyneTor.Type;

namespace CyneTor.AI.BehaviourNode
{
    public class AddBuffActionNode : AbstractGenericActionNode<StatModule>
    {
        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new AddBuffActionNode();
        }

        public override void Start()
        {
            BindTreeInteruption(null);
            BindTreeTerminate(null);
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            // A stored id of 0 means no buff exists yet. A new id is then drawn and written back,
            // so later runs edit the same buff and Clean can find it.
            int id = AccessData<int>(GetOutputSymbol(0));
            float statFlatValue = AccessData<float>(GetParametersSymbol(2));
            float statPercentValue = AccessData<float>(GetParametersSymbol(3));
            bool isRemovable = AccessData<bool>(GetParametersSymbol(4));
            bool isDuplicable = AccessData<bool>(GetParametersSymbol(5));
            float duration = AccessData<float>(GetParametersSymbol(6));

            AgentSet agentSet = null;
            Agent agent = null;

            // Slot 1 must hold a StatSymbolEnum; its CurrentIndexEnum picks the stat that the buff
            // changes.
            int statIndex = ((StatSymbolEnum)AccessData<AbstractEnumSymbol>(GetParametersSymbol(1))).CurrentIndexEnum;

            if (id == 0)
                id = Buff.GetNextId();

            UpdateData<int>(GetOutputSymbol(0), id);

            if (HasData<AgentSet>(GetParametersSymbol(0)))
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            else
                agent = AccessData<Agent>(GetParametersSymbol(0));

            if (agentSet != null)
            {
                for (int k = 0; k < agentSet.Count; k++)
                {
                    AddBuffToAgent(agentSet[k], id, statIndex, statFlatValue, statPercentValue, duration, isRemovable, isDuplicable);
                }
            }
            else
                AddBuffToAgent(agent, id, statIndex, statFlatValue, statPercentValue, duration, isRemovable, isDuplicable);
            return true;
        }

        protected virtual void AddBuffToAgent(Agent agent, int buffId, int buffStatIndex, float statFlatValue, float statPercentValue, float duration, bool isRemovable, bool isDuplicable)
        {
            GetModuleFromAgent(agent, out StatModule statModule);
            // An agent that already holds this id only has its flat and percent values replaced;
            // the stat index, duration and both flags keep their first values.
            if (buffId == 0 || !statModule.HasBuff(buffId))
                statModule.AddBuff(buffId, buffStatIndex, statFlatValue, statPercentValue, duration, isRemovable, isDuplicable);
            else
                statModule.EditBuff(buffId, statFlatValue, statPercentValue);
        }

        public override void Interrupt()
        {
            Clean();
        }

        public override void Terminate()
        {
            Clean();
        }

        public void Clean()
        {
            // Clean reads the targets from parameter 0 again, so it acts on whatever agent or set
            // that slot holds at the time of the call.
            int buffId = AccessData<int>(GetOutputSymbol(0));
            AgentSet agentSet = null;
            Agent agent = null;
            if (HasData<AgentSet>(GetParametersSymbol(0)))
                agentSet = AccessData<AgentSet>(GetParametersSymbol(0));
            else
                agent = AccessData<Agent>(GetParametersSymbol(0));

            StatModule statModule = null;
            if (agentSet != null)
            {
                for (int k = 0; k < agentSet.Count; k++)
                {
                    GetModuleFromAgent(agentSet[k], out statModule);
                    statModule.RemoveBuff(buffId);
                }
            }
            else
            {
                GetModuleFromAgent(agent, out statModule);
                statModule.RemoveBuff(buffId);
            }
        }
    }
}
