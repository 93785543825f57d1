/*
 * Holds an agent's tags and picks the archetype rule that is current. Initialize stores the
 * environment and calls Load. Load copies the archetype's tree and FSM behaviours into the owner's
 * BehaviourModule and FsmModule, creating those modules if they are missing. It then starts the
 * behaviours marked launchAtStart, adds the archetype's tags and attaches its watchers. Afterwards
 * each tag change reruns EvaluateRules, which stops the old rule's behaviours, runs the new rule's
 * behaviours and raises ruleChanged. Before Initialize no rule is evaluated, because EvaluateRules
 * needs the environment.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Type;
using Signal;

namespace Fentanor.AI.Core.Msa.Module.Tag
{
    /// <summary>
    /// ArchetypeModule: the agent's tags, set by nodes and by the archetype's watchers. The rule of the
    /// archetype of highest priority whose tags are all on the agent is the current one: its behaviours
    /// (trees and FSMs of the archetype's brain, by key) run; those of the rule it replaces stop.
    /// </summary>
    public class ArchetypeModule : AbstractModule
    {
        private Archetype _archetype = null;

        private List<string> _tags = new List<string>();

        private Dictionary<string, Signal<ArchetypeModule>> _tagAdded = new Dictionary<string, Signal<ArchetypeModule>>();

        private ArchetypeRule _currentRule = null;

        private Signal<ArchetypeModule, ArchetypeRule> _ruleChanged = new Signal<ArchetypeModule, ArchetypeRule>();

        private Environment _environment = null;

        private bool _evaluating = false;

        public ArchetypeModule(Archetype archetype)
        {
            _archetype = archetype;
        }

        public Archetype archetype { get { return _archetype; } }

        public List<string> tags { get { return _tags; } }

        public ArchetypeRule currentRule { get { return _currentRule; } }

        public Signal<ArchetypeModule, ArchetypeRule> ruleChanged { get { return _ruleChanged; } }

        public void AddTag(string tag)
        {
            // Null and duplicate tags are ignored: no signal is raised and no evaluation runs.
            if (tag == null || _tags.Contains(tag)) return;
            _tags.Add(tag);
            Signal<ArchetypeModule> signal;
            // Tag-added callbacks run before the rules are evaluated, so they see the new tag but
            // still the old rule.
            if (_tagAdded.TryGetValue(tag, out signal)) signal.Execute(this);
            EvaluateRules();
        }

        public void RemoveTag(string tag)
        {
            // Removing a tag the agent does not have does nothing.
            if (!_tags.Remove(tag)) return;
            EvaluateRules();
        }

        public bool HasTag(string tag)
        {
            return _tags.Contains(tag);
        }

        /// <summary>
        /// The signal for a tag is created on its first binding; a tag with no bindings has no
        /// entry.
        /// </summary>
        public void BindTagAdded(string tag, global::System.Action<ArchetypeModule> callback)
        {
            Signal<ArchetypeModule> signal;
            if (!_tagAdded.TryGetValue(tag, out signal))
            {
                signal = new Signal<ArchetypeModule>();
                _tagAdded[tag] = signal;
            }
            signal.Bind(callback);
        }

        public void UnbindTagAdded(string tag, global::System.Action<ArchetypeModule> callback)
        {
            Signal<ArchetypeModule> signal;
            if (_tagAdded.TryGetValue(tag, out signal)) signal.Unbind(callback);
        }

        public bool HasTagAddedBinding(string tag, global::System.Action<ArchetypeModule> callback)
        {
            Signal<ArchetypeModule> signal;
            return _tagAdded.TryGetValue(tag, out signal) && signal.HasCallback(callback);
        }

        /// <summary>
        /// Leaves the current archetype (its behaviours stop, its watchers let the agent go) for another one.
        /// </summary>
        public void SwitchArchetype(Archetype archetype)
        {
            // Before Initialize, _environment is null, so only the reference is swapped and the
            // loading waits for Initialize.
            if (_environment != null) Unload();
            _archetype = archetype;
            if (_environment != null) Load();
        }

        public override void Initialize(Environment environment)
        {
            // A second Initialize is ignored, so behaviours and watchers are not loaded twice.
            if (_environment != null) return;
            _environment = environment;
            Load();
        }

        private void Load()
        {
            if (_archetype == null) return;
            BehaviourModule behaviour = Module<BehaviourModule>(() => new BehaviourModule(new BehaviourBrain()));
            FsmModule fsm = Module<FsmModule>(() => new FsmModule(new BehaviourBrain()));
            for (int i = 0; i < _archetype.brain.btBehaviours.Count; i++)
            {
                BehaviourBrain.BtBehaviour bt = _archetype.brain.btBehaviours[i];
                // The Contains check keeps the brain free of duplicates when the same archetype is
                // loaded again.
                if (!behaviour.brain.btBehaviours.Contains(bt)) behaviour.brain.btBehaviours.Add(bt);
                if (bt.launchAtStart) behaviour.Run(bt.btKey);
            }
            for (int i = 0; i < _archetype.brain.fsmBehaviours.Count; i++)
            {
                BehaviourBrain.FsmBehaviour graph = _archetype.brain.fsmBehaviours[i];
                if (!fsm.brain.fsmBehaviours.Contains(graph)) fsm.brain.fsmBehaviours.Add(graph);
                if (graph.launchAtStart) fsm.Run(graph.fsmKey);
            }
            for (int i = 0; i < _archetype.tags.Count; i++)
            {
                // Archetype tags are added directly, without tag-added signals; the single
                // evaluation at the end covers them all.
                if (!_tags.Contains(_archetype.tags[i])) _tags.Add(_archetype.tags[i]);
            }
            // Attach runs each watcher's Initialize for this agent. Any tag a watcher adds there
            // already triggers an evaluation through AddTag.
            for (int i = 0; i < _archetype.watchers.Count; i++) _archetype.watchers[i].Attach(_environment, _owner);
            EvaluateRules();
        }

        private void Unload()
        {
            if (_archetype == null) return;
            // Watchers release the agent first. The old archetype's tags are not removed here, so
            // they stay on the agent after a switch.
            for (int i = 0; i < _archetype.watchers.Count; i++) _archetype.watchers[i].Dispose(_owner);
            BehaviourModule behaviour = _owner.GetModule<BehaviourModule>();
            FsmModule fsm = _owner.GetModule<FsmModule>();
            for (int i = 0; i < _archetype.brain.btBehaviours.Count && behaviour != null; i++)
            {
                behaviour.Stop(_archetype.brain.btBehaviours[i].btKey);
                behaviour.brain.btBehaviours.Remove(_archetype.brain.btBehaviours[i]);
            }
            for (int i = 0; i < _archetype.brain.fsmBehaviours.Count && fsm != null; i++)
            {
                fsm.Stop(_archetype.brain.fsmBehaviours[i].fsmKey);
                fsm.brain.fsmBehaviours.Remove(_archetype.brain.fsmBehaviours[i]);
            }
            // The rule is cleared so that Load's evaluation sees a change and runs the new
            // archetype's rule behaviours. ruleChanged is not raised for this clearing.
            _currentRule = null;
        }

        private T Module<T>(global::System.Func<T> create) where T : AbstractModule
        {
            T module = _owner.GetModule<T>();
            if (module == null)
            {
                module = create();
                _owner.AddModule<T>(module);
            }
            return module;
        }

        /// <summary>
        /// Finds the rule that applies and switches to it.
        /// </summary>
        private void EvaluateRules()
        {
            // _evaluating blocks re-entry. If stopping or running behaviours, or a ruleChanged
            // listener, changes tags, that nested call returns at once. The tag change is kept,
            // but its effect waits for the next evaluation.
            if (_archetype == null || _environment == null || _evaluating) return;
            _evaluating = true;
            ArchetypeRule best = null;
            for (int i = 0; i < _archetype.rules.Count; i++)
            {
                ArchetypeRule rule = _archetype.rules[i];
                bool applies = true;
                // A rule with no tags always applies.
                for (int j = 0; j < rule.tags.Count && applies; j++) applies = _tags.Contains(rule.tags[j]);
                // The comparison is strict, so on equal priority the earlier rule in the list
                // wins. For example, with rules A (priority 2, tags {x}) and B (priority 2, no
                // tags) and tag x present, A stays best.
                if (applies && (best == null || rule.priority > best.priority)) best = rule;
            }
            if (best != _currentRule)
            {
                ArchetypeRule previous = _currentRule;
                _currentRule = best;
                BehaviourModule behaviour = _owner.GetModule<BehaviourModule>();
                FsmModule fsm = _owner.GetModule<FsmModule>();
                for (int i = 0; previous != null && i < previous.behaviours.Count; i++)
                {
                    string key = previous.behaviours[i];
                    // Keys shared by the old and new rules are not stopped; all of the new rule's
                    // keys are then run, shared ones included.
                    if (best != null && best.behaviours.Contains(key)) continue;
                    // A rule key does not say whether it names a tree or an FSM, so it is stopped
                    // in both modules, and below it is run in both.
                    if (behaviour != null) behaviour.Stop(key);
                    if (fsm != null) fsm.Stop(key);
                }
                for (int i = 0; best != null && i < best.behaviours.Count; i++)
                {
                    if (behaviour != null) behaviour.Run(best.behaviours[i]);
                    if (fsm != null) fsm.Run(best.behaviours[i]);
                }
                _ruleChanged.Execute(this, best);
            }
            _evaluating = false;
        }

        public override void Update(Environment environment)
        {
        }

        internal override void AgentRemoved()
        {
            if (_archetype == null) return;
            // Only the watchers are released; behaviours and tags are left as they are.
            for (int i = 0; i < _archetype.watchers.Count; i++) _archetype.watchers[i].Dispose(_owner);
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            _tags.Clear();
            // Tags added by nodes or watchers are dropped, leaving the archetype's own tags before
            // re-evaluating.
            if (_archetype != null) _tags.AddRange(_archetype.tags);
            EvaluateRules();
        }

        public override global::System.Type Type()
        {
            return typeof(ArchetypeModule);
        }
    }
}
