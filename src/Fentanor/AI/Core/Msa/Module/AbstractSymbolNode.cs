using System.Collections.Generic;
using Fentanor.Collection;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// Base of the nodes of trees and FSMs: their parameters and outputs are Symbols, constants of the
    /// definition file or variables of the current agent's blackboard (read and written by name, typed).
    /// One node serves every agent running its graph: the runner sets currentAgent before each call.
    /// </summary>
    public abstract class AbstractSymbolNode
    {
        /// <summary>
        /// Set by the runner before each call; every symbol read or write below goes to this
        /// agent's blackboard.
        /// </summary>
        protected Agent _currentAgent = null;

        public List<Symbol> parameters = new List<Symbol>();

        public List<Symbol> outputs = new List<Symbol>();

        public Agent currentAgent
        {
            get
            {
                return _currentAgent;
            }
            set
            {
                _currentAgent = value;
            }
        }

        public Symbol GetParametersSymbol(int index)
        {
            // An index out of range gives null rather than throwing.
            return index >= 0 && index < parameters.Count ? parameters[index] : null;
        }

        public Symbol GetOutputSymbol(int index)
        {
            return index >= 0 && index < outputs.Count ? outputs[index] : null;
        }

        public bool ParametersExist(int index)
        {
            return GetParametersSymbol(index) != null;
        }

        public bool OutputExist(int index)
        {
            return GetOutputSymbol(index) != null;
        }

        public T AccessData<T>(Symbol symbol)
        {
            return AccessData<T>(_currentAgent, symbol);
        }

        /// <summary>
        /// The constant, or the agent's variable of that name and type (default when unset).
        /// </summary>
        public T AccessData<T>(Agent agent, Symbol symbol)
        {
            if (symbol == null) return default(T);
            // A constant of another type gives default instead of a cast exception.
            if (symbol.constant) return symbol.value is T ? (T)symbol.value : default(T);
            BlackboardModule blackboard = agent != null ? agent.GetModule<BlackboardModule>() : null;
            // With no agent or no blackboard the result is default.
            return blackboard != null ? blackboard.data.Get<T>(symbol.name, default(T)) : default(T);
        }

        /// <summary>
        /// True when the symbol holds a value of type T (a null set as T counts).
        /// </summary>
        public bool HasData<T>(Symbol symbol)
        {
            if (symbol == null) return false;
            // For a constant the declared type is checked, not the stored value.
            if (symbol.constant) return symbol.type != null && typeof(T).IsAssignableFrom(symbol.type);
            BlackboardModule blackboard = _currentAgent != null ? _currentAgent.GetModule<BlackboardModule>() : null;
            return blackboard != null && blackboard.data.ContainKey<T>(symbol.name);
        }

        /// <summary>
        /// Writes the agent's variable (a constant stays as written in the file).
        /// </summary>
        public void UpdateData<T>(Symbol symbol, T value)
        {
            // Null, constant or unnamed symbols, and a missing current agent, make this a no-op.
            if (symbol == null || symbol.constant || string.IsNullOrEmpty(symbol.name) || _currentAgent == null) return;
            BlackboardModule blackboard = _currentAgent.GetModule<BlackboardModule>();
            // The first write creates the blackboard; before it, every read gives default.
            if (blackboard == null)
            {
                blackboard = new BlackboardModule();
                _currentAgent.AddModule<BlackboardModule>(blackboard);
            }
            blackboard.Set<T>(symbol.name, value);
        }
    }
}
