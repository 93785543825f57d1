/*
 * Attaches an observer to agents through one module type. BindAgent finds the agent's T1 module
 * and binds the subclass's signals, or waits on the agent's moduleAdded signal until such a module
 * arrives. _agentIdToT1 maps agent ids to their bound module, and UnbindAgent uses it to undo the
 * binding.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;

namespace CyneTor.Type
{
    public abstract class AbstractObserver<T1> : IObserver
        where T1 : AbstractModule
    {
        public abstract bool isMandatory { get; }

        protected abstract void BindT1Signals(T1 module);
        protected abstract void UnbindT1Signals(T1 module);

        private bool _isAttached;
        protected Signal<bool> _attachementValueChanged = new Signal<bool>();
        protected Dictionary<uint, T1> _agentIdToT1 = new Dictionary<uint, T1>();

        public AbstractObserver()
        {
            _attachementValueChanged.Bind(OnAttachedChange);
        }

        public bool isAttached
        {
            get { return _isAttached; }
            set
            {
                // The change signal is raised on every set, even when the value is unchanged.
                _isAttached = value;
                _attachementValueChanged.Execute(value);
            }
        }

        protected virtual void OnAttachedChange(bool value)
        {
            return;
        }

        public virtual void OnModelsReady() {}

        public virtual void BindAgent(Agent agent)
        {
            // The lookup result is cached per agent id, null included, so an agent without the
            // module keeps a null entry until OnT1Added replaces it.
            T1 t1 = GetModuleFromAgent(agent, ref _agentIdToT1);
            if (t1 != null)
            {
                _agentIdToT1[agent.id] = t1;
                BindT1Signals(t1);
            }
            else if (!agent.moduleAdded.HasCallback(OnT1Added))
            {
                // The HasCallback check keeps repeated BindAgent calls from stacking the same
                // handler.
                agent.moduleAdded.Bind(OnT1Added);
            }
        }

        private void OnT1Added(Agent agent, AbstractModule module)
        {
            T1 m1 = module as T1;
            if (m1 != null)
            {
                // Listening stops after the first matching module, so later modules of that type
                // are ignored.
                agent.moduleAdded.Unbind(OnT1Added);
                _agentIdToT1[agent.id] = m1;
                BindT1Signals(_agentIdToT1[agent.id]);
            }
        }

        public virtual void UnbindAgent(Agent agent)
        {
            if (_agentIdToT1.ContainsKey(agent.id) && _agentIdToT1[agent.id] != null)
            {
                UnbindT1(_agentIdToT1[agent.id]);
            }
        }

        private void UnbindT1(T1 module)
        {
            // Subclass unbinding runs while the map entry still exists.
            UnbindT1Signals(module);
            if (module == null || !_agentIdToT1.ContainsKey(module.owner.id))
            {
                return;
            }
            _agentIdToT1.Remove(module.owner.id);
        }

        protected U GetModuleFromAgent<U>(Agent target, ref Dictionary<uint, U> dictionary)
            where U : AbstractModule
        {
            if (!dictionary.ContainsKey(target.id))
            {
                dictionary[target.id] = target.GetModule<U>();
            }
            return dictionary[target.id];
        }
    }
}
