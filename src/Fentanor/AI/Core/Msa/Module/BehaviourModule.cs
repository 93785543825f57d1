/*
 * Runs behaviour trees (BehaviourModule) and FSM graphs (FsmModule) of a BehaviourBrain for the
 * owning agent. Initialize runs only once per module and starts the entries marked launchAtStart
 * through Run, which adds the entry to a running list and starts the agent's run in the tree or
 * graph. Update steps each listed entry, Stop removes one and ends the agent's run, and Reset,
 * also called when the agent is removed, stops them all.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module.FSM;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// BehaviourModule runs behaviour trees of its brain for the agent at each step: those launched at
    /// start, and those run by key (an archetype rule, a smart object). Stopping one, or the agent
    /// leaving, terminates its run.
    /// </summary>
    public class BehaviourModule : AbstractModule
    {
        private BehaviourBrain _brain = null;

        /// <summary>
        /// Entries from the brain, or new ones wrapping a tree passed to Run; keys are unique here
        /// because Run refuses a key already listed.
        /// </summary>
        private List<BehaviourBrain.BtBehaviour> _running = new List<BehaviourBrain.BtBehaviour>();

        private bool _initialized = false;

        public BehaviourModule(BehaviourBrain brain)
        {
            _brain = brain;
        }

        public BehaviourBrain brain { get { return _brain; } }

        public List<string> GetRunningBTNames()
        {
            var names = new List<string>();
            for (int i = 0; i < _running.Count; i++) names.Add(_running[i].btKey);
            return names;
        }

        public bool IsBTRunning(string btKey)
        {
            return Find(_running, btKey) != null;
        }

        public BehaviourTree GetBehaviourTree(string btKey)
        {
            // Searches the brain, not the running list, so a tree passed directly to Run is not
            // returned.
            BehaviourBrain.BtBehaviour behaviour = Find(_brain.btBehaviours, btKey);
            return behaviour != null ? behaviour.tree : null;
        }

        /// <summary>
        /// Runs the tree of that key (of the brain, or the one given) for the agent.
        /// </summary>
        public void Run(string btKey, BehaviourTree tree = null)
        {
            // A running key is left as it is, even when a different tree is passed.
            if (IsBTRunning(btKey)) return;
            BehaviourBrain.BtBehaviour behaviour = tree != null ? new BehaviourBrain.BtBehaviour() { btKey = btKey, tree = tree } : Find(_brain.btBehaviours, btKey);
            // An unknown key or an entry without a tree is silently ignored.
            if (behaviour == null || behaviour.tree == null) return;
            _running.Add(behaviour);
            behaviour.tree.InitializeAgent(_owner);
        }

        public void Stop(string btKey)
        {
            BehaviourBrain.BtBehaviour behaviour = Find(_running, btKey);
            if (behaviour == null) return;
            // Removed before TerminateAgent so that code run during termination already sees the
            // tree as stopped.
            _running.Remove(behaviour);
            behaviour.tree.TerminateAgent(_owner);
        }

        private static BehaviourBrain.BtBehaviour Find(List<BehaviourBrain.BtBehaviour> list, string btKey)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].btKey == btKey) return list[i];
            }
            return null;
        }

        public override void Initialize(Environment environment)
        {
            // Guards against a second Initialize restarting the launch-at-start trees.
            if (_initialized) return;
            _initialized = true;
            for (int i = 0; i < _brain.btBehaviours.Count; i++)
            {
                if (_brain.btBehaviours[i].launchAtStart) Run(_brain.btBehaviours[i].btKey);
            }
        }

        public override void Update(Environment environment)
        {
            // A snapshot, since a tree may run or stop trees while it updates.
            BehaviourBrain.BtBehaviour[] running = _running.ToArray();
            // Stops stepping as soon as the owner leaves this environment during the loop.
            for (int i = 0; i < running.Length && _owner.environment == environment; i++)
            {
                // Skips entries stopped by an earlier tree in this same step.
                if (_running.Contains(running[i])) running[i].tree.Update(_owner);
            }
        }

        internal override void AgentRemoved()
        {
            Reset();
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            // GetRunningBTNames returns a new list, so Stop can remove from _running while this
            // loop goes on.
            foreach (string key in GetRunningBTNames()) Stop(key);
        }

        public override global::System.Type Type()
        {
            return typeof(BehaviourModule);
        }
    }

    /// <summary>
    /// FsmModule runs FSMs of its brain for the agent at each step, as BehaviourModule runs trees.
    /// </summary>
    public class FsmModule : AbstractModule
    {
        private BehaviourBrain _brain = null;

        private List<BehaviourBrain.FsmBehaviour> _running = new List<BehaviourBrain.FsmBehaviour>();

        private bool _initialized = false;

        public FsmModule(BehaviourBrain brain)
        {
            _brain = brain;
        }

        public BehaviourBrain brain { get { return _brain; } }

        public List<string> GetRunningFSMNames()
        {
            // Drops graphs that no longer report running for the owner, so finished FSMs leave the
            // list whenever names are asked for, including by IsFSMRunning, Run and Reset.
            _running.RemoveAll(b => !b.graph.IsRunning(_owner));
            var names = new List<string>();
            for (int i = 0; i < _running.Count; i++) names.Add(_running[i].fsmKey);
            return names;
        }

        public bool IsFSMRunning(string fsmKey)
        {
            return GetRunningFSMNames().Contains(fsmKey);
        }

        public void Run(string fsmKey, FSMGraph graph = null)
        {
            // Because of the pruning above, a finished FSM can be started again under the same
            // key.
            if (IsFSMRunning(fsmKey)) return;
            BehaviourBrain.FsmBehaviour behaviour = graph != null ? new BehaviourBrain.FsmBehaviour() { fsmKey = fsmKey, graph = graph } : Find(_brain.fsmBehaviours, fsmKey);
            if (behaviour == null || behaviour.graph == null) return;
            _running.Add(behaviour);
            behaviour.graph.Start(_owner);
        }

        public void Stop(string fsmKey)
        {
            BehaviourBrain.FsmBehaviour behaviour = Find(_running, fsmKey);
            if (behaviour == null) return;
            _running.Remove(behaviour);
            behaviour.graph.Stop(_owner);
        }

        private static BehaviourBrain.FsmBehaviour Find(List<BehaviourBrain.FsmBehaviour> list, string fsmKey)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].fsmKey == fsmKey) return list[i];
            }
            return null;
        }

        public override void Initialize(Environment environment)
        {
            if (_initialized) return;
            _initialized = true;
            // Same once-only launch as BehaviourModule, over the brain's FSM entries.
            for (int i = 0; i < _brain.fsmBehaviours.Count; i++)
            {
                if (_brain.fsmBehaviours[i].launchAtStart) Run(_brain.fsmBehaviours[i].fsmKey);
            }
        }

        public override void Update(Environment environment)
        {
            BehaviourBrain.FsmBehaviour[] running = _running.ToArray();
            for (int i = 0; i < running.Length && _owner.environment == environment; i++)
            {
                // Each graph is stepped with the environment's updateDeltaTime.
                if (_running.Contains(running[i])) running[i].graph.Update(_owner, environment.updateDeltaTime);
            }
        }

        internal override void AgentRemoved()
        {
            Reset();
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            // Only graphs still running after the pruning get Stop; finished ones were already
            // dropped without it.
            foreach (string key in GetRunningFSMNames()) Stop(key);
        }

        public override global::System.Type Type()
        {
            return typeof(FsmModule);
        }
    }
}
