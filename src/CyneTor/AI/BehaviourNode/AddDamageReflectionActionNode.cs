/*
 * Gives damage reflection to one agent or to each agent of a set as soon as the node starts, and
 * stops it on those agents when the tree interrupts or terminates the node. Start reads the
 * duration and percentage from parameter slots 1 and 2; Complete does no work and finishes at
 * once. Both Start and Clean gather the targets from parameter slot 0 into one list, so a single
 * agent and a set share the same loop.
 */
using System.Collections.Generic;
using CyneTor.AiModule;
using Fentanor.AI.Core.Msa;

namespace CyneTor.AI.BehaviourNode
{
    public class AddDamageReflectionActionNode : AbstractGenericActionNode<HealthModule>
    {
        private float _duration;
        private float _percentage;

        public override Fentanor.AI.Core.Msa.Module.AbstractBehaviourNode Clone()
        {
            return new AddDamageReflectionActionNode();
        }

        private void AddDamageReflectionToAgent(Fentanor.AI.Core.Msa.Agent agent)
        {
            // Each target's health module is cast to SoldierHealthModule, the type that provides
            // AddDamageReflection and StopDamageReflection.
            this.GetModuleFromAgent(agent, out HealthModule module);
            (module as SoldierHealthModule).AddDamageReflection(this._duration, this._percentage);
        }

        public override void Start()
        {
            BindTreeInteruption(null);
            BindTreeTerminate(null);

            List<Fentanor.AI.Core.Msa.Agent> agents = new List<Fentanor.AI.Core.Msa.Agent>();
            if (this.HasData<Fentanor.AI.Core.Msa.AgentSet>(this.GetParametersSymbol(0)))
                agents.AddRange((IEnumerable<Fentanor.AI.Core.Msa.Agent>)this.AccessData<Fentanor.AI.Core.Msa.AgentSet>(this.GetParametersSymbol(0)).agents);
            else
                agents.Add(this.AccessData<Fentanor.AI.Core.Msa.Agent>(this.GetParametersSymbol(0)));
            // The duration and percentage go to AddDamageReflection exactly as read, with no
            // scaling.
            this._duration = this.AccessData<float>(this.GetParametersSymbol(1));
            this._percentage = this.AccessData<float>(this.GetParametersSymbol(2));
            int count = agents.Count;
            for (int index = 0; index < count; ++index)
                this.AddDamageReflectionToAgent(agents[index]);
        }

        public override void Step()
        {
        }

        public override bool Complete()
        {
            return true;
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
            // The targets are read from slot 0 again rather than kept from Start, so reflection
            // stops on whatever that slot holds at interrupt or terminate time.
            List<Fentanor.AI.Core.Msa.Agent> agents = new List<Fentanor.AI.Core.Msa.Agent>();
            if (this.HasData<Fentanor.AI.Core.Msa.AgentSet>(this.GetParametersSymbol(0)))
                agents.AddRange((IEnumerable<Fentanor.AI.Core.Msa.Agent>)this.AccessData<Fentanor.AI.Core.Msa.AgentSet>(this.GetParametersSymbol(0)).agents);
            else
                agents.Add(this.AccessData<Fentanor.AI.Core.Msa.Agent>(this.GetParametersSymbol(0)));
            int count = agents.Count;
            for (int index = 0; index < count; ++index)
            {
                this.GetModuleFromAgent(agents[index], out HealthModule module);
                (module as SoldierHealthModule).StopDamageReflection();
            }
        }
    }
}
