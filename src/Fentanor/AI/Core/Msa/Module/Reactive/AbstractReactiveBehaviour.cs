using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa.Module.Reactive
{
    /// <summary>
    /// A reactive behaviour: named actions on the owner, one of which runs at each Update; an action
    /// chooses the next one with SetNextAction.
    /// </summary>
    public abstract class AbstractReactiveBehaviour
    {
        private Dictionary<string, global::System.Action<Agent>> _actions = new Dictionary<string, global::System.Action<Agent>>();

        private string _nextAction = null;

        protected Agent _owner = null;

        public virtual void Initialize(Agent owner)
        {
        }

        /// <summary>
        /// Initializes the behaviour for the owner; the first action bound runs first.
        /// </summary>
        public void Start(Agent owner)
        {
            // The owner is set before Initialize, so bindings there can use it.
            _owner = owner;
            Initialize(owner);
        }

        public void BindAction(global::System.Action<Agent> action, string name)
        {
            _actions[name] = action;
            // The first bound name becomes the starting action; binding a name again replaces its
            // action.
            if (_nextAction == null) _nextAction = name;
        }

        public void SetNextAction(string name)
        {
            // An unknown name makes Update do nothing until a bound name is set.
            _nextAction = name;
        }

        /// <summary>
        /// Runs the next action.
        /// </summary>
        public void Update()
        {
            global::System.Action<Agent> action;
            // The action runs on every Update until some action picks another.
            if (_owner != null && _nextAction != null && _actions.TryGetValue(_nextAction, out action)) action(_owner);
        }
    }
}
