/*
 * Holds an agent's id, its actor, its environment and its modules. Each module is stored twice: in
 * a dictionary keyed by the module's Type() for lookup, and in an insertion-ordered list that the
 * environment walks on each step. AddModule sets the module's owner and raises moduleAdded. If the
 * agent is already in an environment, AddModule also initializes the module at once; otherwise
 * Environment.AddAgent initializes it later.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Signal;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// Agent: an actor with modules, living in an environment. Modules are keyed by their Type().
    /// </summary>
    public class Agent
    {
        /// <summary>
        /// A static counter shared by all agents, starting at 1; each new Agent takes the next
        /// value, and Environment keys its agents by that id.
        /// </summary>
        private static uint _nextId = 1;

        private uint _id = _nextId++;

        private Actor _actor = null;

        private Environment _environment = null;

        private Dictionary<global::System.Type, AbstractModule> _modules = new Dictionary<global::System.Type, AbstractModule>();

        private List<AbstractModule> _moduleList = new List<AbstractModule>();

        private Signal<Agent, AbstractModule> _moduleAdded = new Signal<Agent, AbstractModule>();

        private Signal<Agent> _removed = new Signal<Agent>();

        public Team team;

        public Job job;

        public EnvironmentRoom currentRoom;

        public uint id
        {
            get
            {
                return _id;
            }
        }

        public Actor actor
        {
            get
            {
                return _actor;
            }
            set
            {
                _actor = value;
            }
        }

        public Environment environment
        {
            get
            {
                return _environment;
            }
            // Set from within the library: Environment.AddAgent sets it, and RemovePendingAgents
            // sets it back to null.
            internal set
            {
                _environment = value;
            }
        }

        public Signal<Agent, AbstractModule> moduleAdded
        {
            get
            {
                return _moduleAdded;
            }
        }

        public Signal<Agent> removed
        {
            get
            {
                return _removed;
            }
        }

        internal List<AbstractModule> modules
        {
            get
            {
                return _moduleList;
            }
        }

        public T GetModule<T>() where T : AbstractModule
        {
            AbstractModule module;
            // The lookup uses exactly typeof(T), so it only finds a module whose Type() returned
            // that same type. If the stored module is not a T, the as-cast yields null.
            return _modules.TryGetValue(typeof(T), out module) ? module as T : null;
        }

        public void AddModule<T>(T module) where T : AbstractModule
        {
            AbstractModule previous;
            // A module with the same Type() key replaces the earlier one. The old module leaves
            // the list, so the environment stops updating it, but it keeps its owner and receives
            // no call.
            if (_modules.TryGetValue(module.Type(), out previous)) _moduleList.Remove(previous);
            _modules[module.Type()] = module;
            _moduleList.Add(module);
            module.SetOwner(this);
            _moduleAdded.Execute(this, module);
            // Without an environment, initialization waits until Environment.AddAgent walks the
            // module list.
            if (_environment != null) module.Initialize(_environment);
        }
    }
}
