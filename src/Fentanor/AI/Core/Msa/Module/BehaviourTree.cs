using System.Collections.Generic;
using Fentanor.Enum;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// A behaviour tree, shared by the agents that run it; each agent has its own run: the action node
    /// it is at, the child each composite is at, and the nodes bound to its interruption and termination.
    /// Update() goes on from the current action node through the nodes that end at once, until a node
    /// keeps running or the run ends (then the next Update starts again at the root).
    /// </summary>
    public class BehaviourTree
    {
        /// <summary>
        /// The state of one agent's run through the shared tree.
        /// </summary>
        private class Run
        {
            public ActionBehaviourNode current = null;

            /// <summary>
            /// The child each composite is at for this agent; a composite with no entry reads as
            /// child 0.
            /// </summary>
            public Dictionary<AbstractBehaviourNode, int> childIndex = new Dictionary<AbstractBehaviourNode, int>();

            public List<KeyValuePair<AbstractBehaviourNode, Agent>> interruptions = new List<KeyValuePair<AbstractBehaviourNode, Agent>>();

            public List<KeyValuePair<AbstractBehaviourNode, Agent>> terminations = new List<KeyValuePair<AbstractBehaviourNode, Agent>>();

            /// <summary>
            /// Set when a composite goes back to the same or an earlier child, so Update stops
            /// there and the loop goes on at the next Update.
            /// </summary>
            public bool yield = false;

            /// <summary>
            /// Set when the run is terminated during the agent's own Update; the termination
            /// bindings are then told when that Update ends.
            /// </summary>
            public bool terminated = false;
        }

        private Dictionary<uint, Run> _runs = new Dictionary<uint, Run>();

        /// <summary>
        /// The agent whose Update is in progress; saved and restored in Update, so a nested update
        /// of another agent does not overwrite it.
        /// </summary>
        private Agent _updatingAgent = null;

        public string name = "";

        public AbstractBehaviourNode root = null;

        public List<AbstractBehaviourNode> nodes = new List<AbstractBehaviourNode>();

        /// <summary>
        /// Adds a node to the tree (its id is its rank).
        /// </summary>
        public void AddNode(AbstractBehaviourNode node)
        {
            // Ids are ranks in nodes, so removing or reordering nodes would break them.
            node.id = nodes.Count;
            node.tree = this;
            nodes.Add(node);
        }

        public void InitializeAgent(Agent agent)
        {
            // Replaces any run the agent had, dropping its bindings without telling the nodes.
            _runs[agent.id] = new Run();
        }

        public AbstractBehaviourNode GetCurrentNode(Agent agent)
        {
            Run run;
            return _runs.TryGetValue(agent.id, out run) ? run.current : null;
        }

        internal void Bind(AbstractBehaviourNode node, Agent agent, bool interruption)
        {
            Run run;
            // Bindings go to the run of the agent being updated, even for another agent; the pair
            // keeps that agent so the node runs for it later. With no such run, nothing is bound.
            if (agent == null || !_runs.TryGetValue((_updatingAgent ?? agent).id, out run)) return;
            List<KeyValuePair<AbstractBehaviourNode, Agent>> bindings = interruption ? run.interruptions : run.terminations;
            var binding = new KeyValuePair<AbstractBehaviourNode, Agent>(node, agent);
            // The same node and agent pair is bound only once.
            if (!bindings.Contains(binding)) bindings.Add(binding);
        }

        public void Update(Agent agent)
        {
            Run run;
            if (!_runs.TryGetValue(agent.id, out run))
            {
                InitializeAgent(agent);
                run = _runs[agent.id];
            }
            if (root == null) return;
            Agent previous = _updatingAgent;
            _updatingAgent = agent;
            try
            {
                if (run.current == null) Enter(root, agent, run);
                run.yield = false;
                // Caps the steps per Update, e.g. 10 nodes give 48; when it runs out the current
                // node stays and the next Update goes on from it.
                for (int guard = nodes.Count * 4 + 8; run.current != null && !run.yield && guard > 0; guard--)
                {
                    ActionBehaviourNode node = run.current;
                    // Decorators of the node and of all its parents are checked; an interruption
                    // resets the run and ends this Update.
                    if (IsInterrupted(node, agent))
                    {
                        Interrupt(agent);
                        return;
                    }
                    // Nodes are shared by agents and a step may update another agent, so
                    // currentAgent is set again before each call.
                    node.currentAgent = agent;
                    if (node.state == BehaviourState.RUNNING)
                    {
                        node.Step();
                        node.currentAgent = agent;
                        // A node still running and not Complete() keeps the agent there until the
                        // next Update.
                        if (node.state == BehaviourState.RUNNING && !node.Complete()) break;
                    }
                    node.currentAgent = agent;
                    // A node still running that reports Complete() ends as SUCCESFUL; any other
                    // state is passed on as it is.
                    End(node, node.state == BehaviourState.RUNNING ? BehaviourState.SUCCESFUL : node.state, agent, run);
                }
            }
            finally
            {
                _updatingAgent = previous;
                // Deferred from TerminateAgent, after the run has stopped stepping.
                if (run.terminated) Terminate(run);
            }
        }

        private bool IsInterrupted(AbstractBehaviourNode node, Agent agent)
        {
            for (AbstractBehaviourNode n = node; n != null; n = n.parent)
            {
                for (int i = 0; i < n.decorators.Count; i++)
                {
                    AbstractBehaviourNodeDecorator decorator = n.decorators[i];
                    decorator.currentAgent = agent;
                    if (decorator.IsInterrupt()) return true;
                }
            }
            return false;
        }

        private void Enter(AbstractBehaviourNode node, Agent agent, Run run)
        {
            node.currentAgent = agent;
            node.state = BehaviourState.RUNNING;
            for (int i = 0; i < node.decorators.Count; i++)
            {
                node.decorators[i].currentAgent = agent;
                node.decorators[i].Initialize();
            }
            BehaviourCompositeNode composite = node as BehaviourCompositeNode;
            if (composite != null)
            {
                // An empty composite succeeds at once.
                if (composite.children.Count == 0)
                {
                    End(composite, BehaviourState.SUCCESFUL, agent, run);
                    return;
                }
                run.childIndex[composite] = 0;
                Enter(composite.children[0], agent, run);
                return;
            }
            // Every node that is not a composite must be an ActionBehaviourNode, or this cast
            // throws.
            ActionBehaviourNode action = (ActionBehaviourNode)node;
            run.current = action;
            action.Start();
        }

        /// <summary>
        /// Ends the node with the result and hands it to its parents: the next child starts, or the parent ends too.
        /// </summary>
        private void End(AbstractBehaviourNode node, BehaviourState result, Agent agent, Run run)
        {
            run.current = null;
            while (true)
            {
                node.currentAgent = agent;
                node.state = result;
                BehaviourCompositeNode parent = node.parent as BehaviourCompositeNode;
                if (parent == null) break;
                parent.currentAgent = agent;
                // A parent in Break does not pick another child; Break goes up to its own parent.
                if (parent.state != BehaviourState.Break)
                {
                    int index;
                    run.childIndex.TryGetValue(parent, out index);
                    BehaviourState ending;
                    // A next index of zero or more enters that child; a negative one ends the
                    // parent with the result given in ending.
                    int next = parent.Next(index, result, out ending);
                    if (next >= 0)
                    {
                        // A run terminated meanwhile enters no further node.
                        if (run.terminated) return;
                        run.childIndex[parent] = next;
                        if (next <= index) run.yield = true;
                        Enter(parent.children[next], agent, run);
                        return;
                    }
                    result = ending;
                }
                else result = BehaviourState.Break;
                node = parent;
            }
            // The root has ended: this run is over, its bindings are dropped without being called,
            // and the next Update starts again at the root.
            run.interruptions.Clear();
            run.terminations.Clear();
        }

        /// <summary>
        /// Interrupts the agent's run: the bound nodes undo their work, the run starts again at the next update.
        /// </summary>
        public void Interrupt(Agent agent)
        {
            Run run;
            if (!_runs.TryGetValue(agent.id, out run)) return;
            // Bindings are copied and the run is replaced first, so what a bound node binds or
            // interrupts while undoing its work goes to the fresh run.
            var bindings = new List<KeyValuePair<AbstractBehaviourNode, Agent>>(run.interruptions);
            _runs[agent.id] = new Run();
            for (int i = 0; i < bindings.Count; i++)
            {
                bindings[i].Key.currentAgent = bindings[i].Value;
                bindings[i].Key.Interrupt();
            }
        }

        /// <summary>
        /// Ends the agent's run for good: the nodes bound to its termination are told.
        /// </summary>
        public void TerminateAgent(Agent agent)
        {
            Run run;
            if (!_runs.TryGetValue(agent.id, out run)) return;
            // Removed first, so a later Update of this agent starts a new run.
            _runs.Remove(agent.id);
            // stopped by its own node: that node ends first, and a run that ends with it has nothing to undo
            if (_updatingAgent == agent) run.terminated = true;
            else Terminate(run);
        }

        private static void Terminate(Run run)
        {
            for (int i = 0; i < run.terminations.Count; i++)
            {
                run.terminations[i].Key.currentAgent = run.terminations[i].Value;
                run.terminations[i].Key.Terminate();
            }
        }
    }

    /// <summary>
    /// The trees and FSMs an agent (or a smart object, or an archetype) may run, by key.
    /// </summary>
    public class BehaviourBrain
    {
        public class BtBehaviour
        {
            public string btKey;

            public BehaviourTree tree;

            public bool launchAtStart;
        }

        public class FsmBehaviour
        {
            public string fsmKey;

            public FSM.FSMGraph graph;

            public bool launchAtStart;
        }

        public List<BtBehaviour> btBehaviours = new List<BtBehaviour>();

        public List<FsmBehaviour> fsmBehaviours = new List<FsmBehaviour>();
    }
}
