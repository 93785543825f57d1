/*
 * Gives behaviour-tree action nodes a per-agent cache of one to six module types, so that repeated
 * lookups on the same agent do not call GetModule again. Each class keeps one dictionary per type
 * parameter, keyed by the agent's id. A GetModuleFromAgent overload picks the dictionary by the
 * type of its out argument. On the first request for an agent id, the overload asks the agent and
 * stores the answer; every later request returns the stored value. The six-type class inherits the
 * five-type one and adds only the sixth cache. No entry is ever removed here.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using System.Collections.Generic;

namespace CyneTor.AI.BehaviourNode
{
    /// <summary>
    /// Single-module variant; subclasses call GetModuleFromAgent with an out variable of type T and
    /// get the cached module for that agent.
    /// </summary>
    public abstract class AbstractGenericActionNode<T> : ActionBehaviourNode where T : AbstractModule
    {
        /// <summary>
        /// Entries are added on the first lookup per agent id and kept for the node's lifetime. A
        /// module swapped on the agent later is therefore not seen by this node.
        /// </summary>
        private Dictionary<uint, T> _agentIdToModule = new Dictionary<uint, T>();

        protected AbstractGenericActionNode()
        {
        }

        /// <summary>
        /// Fills module from the cache, asking the agent only on a miss. For example, the first
        /// call for agent id 7 runs GetModule&lt;T&gt; and stores the result under 7; a second call
        /// for id 7 reads the stored entry and skips GetModule.
        /// </summary>
        protected void GetModuleFromAgent(Agent target, out T module)
        {
            // The test is on the key, not on the value, so whatever GetModule returned is stored
            // and reused, including null if that is what came back.
            if (!_agentIdToModule.ContainsKey(target.id))
            {
                _agentIdToModule[target.id] = target.GetModule<T>();
            }

            module = _agentIdToModule[target.id];
        }
    }

    /// <summary>
    /// Two-module variant; the overloads differ only in the out parameter type. If T1 and T2 are
    /// the same type, a call becomes ambiguous and does not compile.
    /// </summary>
    public abstract class AbstractGenericActionNode<T1, T2> : ActionBehaviourNode where T1 : AbstractModule where T2 : AbstractModule
    {
        /// <summary>
        /// One dictionary per type parameter keeps the lookups for each module type apart under the
        /// same agent id.
        /// </summary>
        private Dictionary<uint, T1> _agentIdToT1Module = new Dictionary<uint, T1>();
        private Dictionary<uint, T2> _agentIdToT2Module = new Dictionary<uint, T2>();

        protected AbstractGenericActionNode()
        {
        }

        protected void GetModuleFromAgent(Agent target, out T1 module)
        {
            if (!_agentIdToT1Module.ContainsKey(target.id))
            {
                _agentIdToT1Module[target.id] = target.GetModule<T1>();
            }

            module = _agentIdToT1Module[target.id];
        }

        /// <summary>
        /// Same miss-then-store logic as the T1 overload, applied to the T2 cache.
        /// </summary>
        protected void GetModuleFromAgent(Agent target, out T2 module)
        {
            if (!_agentIdToT2Module.ContainsKey(target.id))
            {
                _agentIdToT2Module[target.id] = target.GetModule<T2>();
            }

            module = _agentIdToT2Module[target.id];
        }
    }

    /// <summary>
    /// Three-module variant with the same per-type caches. Distinct type arguments are required for
    /// calls to resolve.
    /// </summary>
    public abstract class AbstractGenericActionNode<T1, T2, T3> : ActionBehaviourNode where T1 : AbstractModule
        where T2 : AbstractModule
        where T3 : AbstractModule
    {
        private Dictionary<uint, T1> _agentIdToT1Module = new Dictionary<uint, T1>();
        private Dictionary<uint, T2> _agentIdToT2Module = new Dictionary<uint, T2>();
        private Dictionary<uint, T3> _agentIdToT3Module = new Dictionary<uint, T3>();

        protected AbstractGenericActionNode()
        {
        }

        protected void GetModuleFromAgent(Agent target, out T1 module)
        {
            if (!_agentIdToT1Module.ContainsKey(target.id))
            {
                _agentIdToT1Module[target.id] = target.GetModule<T1>();
            }

            module = _agentIdToT1Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T2 module)
        {
            if (!_agentIdToT2Module.ContainsKey(target.id))
            {
                _agentIdToT2Module[target.id] = target.GetModule<T2>();
            }

            module = _agentIdToT2Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T3 module)
        {
            if (!_agentIdToT3Module.ContainsKey(target.id))
            {
                _agentIdToT3Module[target.id] = target.GetModule<T3>();
            }

            module = _agentIdToT3Module[target.id];
        }
    }

    /// <summary>
    /// Four-module variant that follows the same pattern.
    /// </summary>
    public abstract class AbstractGenericActionNode<T1, T2, T3, T4> : ActionBehaviourNode where T1 : AbstractModule
        where T2 : AbstractModule
        where T3 : AbstractModule
        where T4 : AbstractModule
    {
        private Dictionary<uint, T1> _agentIdToT1Module = new Dictionary<uint, T1>();
        private Dictionary<uint, T2> _agentIdToT2Module = new Dictionary<uint, T2>();
        private Dictionary<uint, T3> _agentIdToT3Module = new Dictionary<uint, T3>();
        private Dictionary<uint, T4> _agentIdToT4Module = new Dictionary<uint, T4>();

        protected AbstractGenericActionNode()
        {
        }

        protected void GetModuleFromAgent(Agent target, out T1 module)
        {
            if (!_agentIdToT1Module.ContainsKey(target.id))
            {
                _agentIdToT1Module[target.id] = target.GetModule<T1>();
            }

            module = _agentIdToT1Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T2 module)
        {
            if (!_agentIdToT2Module.ContainsKey(target.id))
            {
                _agentIdToT2Module[target.id] = target.GetModule<T2>();
            }

            module = _agentIdToT2Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T3 module)
        {
            if (!_agentIdToT3Module.ContainsKey(target.id))
            {
                _agentIdToT3Module[target.id] = target.GetModule<T3>();
            }

            module = _agentIdToT3Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T4 module)
        {
            if (!_agentIdToT4Module.ContainsKey(target.id))
            {
                _agentIdToT4Module[target.id] = target.GetModule<T4>();
            }

            module = _agentIdToT4Module[target.id];
        }
    }

    /// <summary>
    /// Five-module variant. It is also the base of the six-module class, which reuses its T1–T5
    /// caches and overloads.
    /// </summary>
    public abstract class AbstractGenericActionNode<T1, T2, T3, T4, T5> : ActionBehaviourNode where T1 : AbstractModule
    where T2 : AbstractModule
        where T3 : AbstractModule
        where T4 : AbstractModule
        where T5 : AbstractModule
    {
        private Dictionary<uint, T1> _agentIdToT1Module = new Dictionary<uint, T1>();
        private Dictionary<uint, T2> _agentIdToT2Module = new Dictionary<uint, T2>();
        private Dictionary<uint, T3> _agentIdToT3Module = new Dictionary<uint, T3>();
        private Dictionary<uint, T4> _agentIdToT4Module = new Dictionary<uint, T4>();
        private Dictionary<uint, T5> _agentIdToT5Module = new Dictionary<uint, T5>();

        protected AbstractGenericActionNode()
        {
        }

        protected void GetModuleFromAgent(Agent target, out T1 module)
        {
            if (!_agentIdToT1Module.ContainsKey(target.id))
            {
                _agentIdToT1Module[target.id] = target.GetModule<T1>();
            }

            module = _agentIdToT1Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T2 module)
        {
            if (!_agentIdToT2Module.ContainsKey(target.id))
            {
                _agentIdToT2Module[target.id] = target.GetModule<T2>();
            }

            module = _agentIdToT2Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T3 module)
        {
            if (!_agentIdToT3Module.ContainsKey(target.id))
            {
                _agentIdToT3Module[target.id] = target.GetModule<T3>();
            }

            module = _agentIdToT3Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T4 module)
        {
            if (!_agentIdToT4Module.ContainsKey(target.id))
            {
                _agentIdToT4Module[target.id] = target.GetModule<T4>();
            }

            module = _agentIdToT4Module[target.id];
        }

        protected void GetModuleFromAgent(Agent target, out T5 module)
        {
            if (!_agentIdToT5Module.ContainsKey(target.id))
            {
                _agentIdToT5Module[target.id] = target.GetModule<T5>();
            }

            module = _agentIdToT5Module[target.id];
        }
    }

    /// <summary>
    /// Derives from the five-type class instead of repeating it. Lookups for T1–T5 go to the base
    /// class's private dictionaries, and only T6 is cached here.
    /// </summary>
    public abstract class AbstractGenericActionNode<T1, T2, T3, T4, T5, T6> : AbstractGenericActionNode<T1, T2, T3, T4, T5> where T1 : AbstractModule
        where T2 : AbstractModule
        where T3 : AbstractModule
        where T4 : AbstractModule
        where T5 : AbstractModule
        where T6 : AbstractModule
    {
        private Dictionary<uint, T6> _agentIdToT6Module = new Dictionary<uint, T6>();

        protected AbstractGenericActionNode()
        {
        }

        /// <summary>
        /// Adds the overload for the sixth type; it sits beside the five inherited overloads,
        /// picked by out type.
        /// </summary>
        protected void GetModuleFromAgent(Agent target, out T6 module)
        {
            if (!_agentIdToT6Module.ContainsKey(target.id))
            {
                _agentIdToT6Module[target.id] = target.GetModule<T6>();
            }

            module = _agentIdToT6Module[target.id];
        }
    }


}
