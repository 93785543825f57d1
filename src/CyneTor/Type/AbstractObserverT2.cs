/*
 * Extends the observer to a second module type. Binding and unbinding run the T1 steps first, then
 * repeat the same pattern for T2 with its own map and its own moduleAdded callback.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using System.Collections.Generic;

namespace CyneTor.Type
{
    public abstract class AbstractObserver<T1, T2> : AbstractObserver<T1>
        where T1 : AbstractModule
        where T2 : AbstractModule
    {
        protected abstract void BindT2Signals(T2 module);
        protected abstract void UnbindT2Signals(T2 module);

        /// <summary>
        /// Maps agent ids to their second module; agents lacking that module keep a cached null
        /// until OnT2Added fills it.
        /// </summary>
        protected Dictionary<uint, T2> _agentIdToT2 = new Dictionary<uint, T2>();

        protected AbstractObserver() : base()
        {
        }

        public override void BindAgent(Agent agent)
        {
            base.BindAgent(agent);
            // Waiting for T2 uses its own callback, so an agent can wait for both module types at
            // once, and each handler unbinds itself independently.
            T2 t2 = GetModuleFromAgent(agent, ref _agentIdToT2);
            if (t2 != null)
            {
                _agentIdToT2[agent.id] = t2;
                BindT2Signals(t2);
            }
            else if (!agent.moduleAdded.HasCallback(OnT2Added))
            {
                agent.moduleAdded.Bind(OnT2Added);
            }
        }

        private void OnT2Added(Agent agent, AbstractModule module)
        {
            T2 m2 = module as T2;
            if (m2 != null)
            {
                agent.moduleAdded.Unbind(OnT2Added);
                _agentIdToT2[agent.id] = m2;
                BindT2Signals(_agentIdToT2[agent.id]);
            }
        }

        public override void UnbindAgent(Agent agent)
        {
            // T1 is unbound before T2, in the same order as binding.
            base.UnbindAgent(agent);
            if (_agentIdToT2.ContainsKey(agent.id) && _agentIdToT2[agent.id] != null)
            {
                UnbindT2(_agentIdToT2[agent.id]);
            }
        }

        private void UnbindT2(T2 module)
        {
            // As with T1, subclass unbinding runs before the map entry is removed.
            UnbindT2Signals(module);
            if (module == null || !_agentIdToT2.ContainsKey(module.owner.id))
            {
                return;
            }
            _agentIdToT2.Remove(module.owner.id);
        }
    }
}
