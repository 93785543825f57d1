using System.Collections.Generic;
using Fentanor.Enum;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// A node of a behaviour tree. Its state is kept per agent (the current agent's). A node that must
    /// undo something when the tree run is interrupted, or when the agent leaves, binds itself for that
    /// agent: Interrupt() and Terminate() are then called on it.
    /// </summary>
    public abstract class AbstractBehaviourNode : AbstractSymbolNode
    {
        /// <summary>
        /// Keyed by agent id, because one node instance serves every agent running the tree.
        /// </summary>
        private Dictionary<uint, BehaviourState> _states = new Dictionary<uint, BehaviourState>();

        public AbstractBehaviourNode parent = null;

        public int id = -1;

        public List<AbstractBehaviourNodeDecorator> decorators = new List<AbstractBehaviourNodeDecorator>();

        internal BehaviourTree tree = null;

        public bool InterruptActivated { get; set; }

        public BehaviourState state
        {
            get
            {
                BehaviourState value;
                // With no current agent, or no state stored for it, the node reads RUNNING.
                return _currentAgent != null && _states.TryGetValue(_currentAgent.id, out value) ? value : BehaviourState.RUNNING;
            }
            set
            {
                // Without a current agent the write is dropped.
                if (_currentAgent != null) _states[_currentAgent.id] = value;
            }
        }

        /// <summary>
        /// Ends this node failed for the current agent.
        /// </summary>
        public void Fail()
        {
            state = BehaviourState.FAILED;
        }

        /// <summary>
        /// Interrupt() will be called for the agent (the current one by default) if the tree is interrupted.
        /// </summary>
        public void BindTreeInteruption(Agent agent = null)
        {
            InterruptActivated = true;
            // The binding is for the given agent or, when none is given, the current one;
            // InterruptActivated is set even with no tree.
            if (tree != null) tree.Bind(this, agent ?? _currentAgent, true);
        }

        /// <summary>
        /// Terminate() will be called for the agent (the current one by default) if it leaves or the tree stops.
        /// </summary>
        public void BindTreeTerminate(Agent agent = null)
        {
            if (tree != null) tree.Bind(this, agent ?? _currentAgent, false);
        }

        public abstract AbstractBehaviourNode Clone();

        public virtual void Interrupt()
        {
        }

        public virtual void Terminate()
        {
        }
    }

    /// <summary>
    /// A leaf of a tree: Start() when entered, then Step() and Complete() at each update until Complete()
    /// returns true; it succeeds unless Fail() was called.
    /// </summary>
    public abstract class ActionBehaviourNode : AbstractBehaviourNode
    {
        public abstract void Start();

        public abstract void Step();

        public abstract bool Complete();
    }

    /// <summary>
    /// Sequence: runs its children in order; a failure ends it failed, it succeeds when all succeeded.
    /// </summary>
    public class BehaviourCompositeNode : AbstractBehaviourNode
    {
        public List<AbstractBehaviourNode> children = new List<AbstractBehaviourNode>();

        public override AbstractBehaviourNode Clone()
        {
            return new BehaviourCompositeNode();
        }

        /// <summary>
        /// After the child at index ended with the result: the index of the next child to run, or -1 when
        /// this node ends, with its result.
        /// </summary>
        public virtual int Next(int index, BehaviourState result, out BehaviourState ending)
        {
            ending = result;
            // Sequence: with 3 children, child 0 succeeding gives 1, child 2 succeeding gives -1
            // with SUCCESFUL, and any failure gives -1 with FAILED.
            if (result != BehaviourState.SUCCESFUL || index + 1 >= children.Count) return -1;
            return index + 1;
        }
    }

    /// <summary>
    /// Selector: runs its children in order until one succeeds; fails when all failed.
    /// </summary>
    public class BehaviourDecaNode : BehaviourCompositeNode
    {
        public override AbstractBehaviourNode Clone()
        {
            return new BehaviourDecaNode();
        }

        public override int Next(int index, BehaviourState result, out BehaviourState ending)
        {
            ending = result;
            // Selector: with 3 children, child 1 failing gives 2, child 2 failing gives -1 with
            // FAILED, and any success gives -1 with SUCCESFUL.
            if (result == BehaviourState.SUCCESFUL || index + 1 >= children.Count) return -1;
            return index + 1;
        }
    }

    /// <summary>
    /// Loop: runs its children in order again and again, until one fails or a Break node breaks it.
    /// </summary>
    public class BehaviourOctaNode : BehaviourCompositeNode
    {
        public override AbstractBehaviourNode Clone()
        {
            return new BehaviourOctaNode();
        }

        public override int Next(int index, BehaviourState result, out BehaviourState ending)
        {
            ending = result;
            if (result != BehaviourState.SUCCESFUL) return -1;
            // With 3 children, child 2 succeeding gives 0, so success never ends the loop; only a
            // non-success result gives -1.
            return (index + 1) % children.Count;
        }
    }

    /// <summary>
    /// Runs all its children in order whatever their results, and succeeds.
    /// </summary>
    public class BehaviourLambdaNode : BehaviourCompositeNode
    {
        public override AbstractBehaviourNode Clone()
        {
            return new BehaviourLambdaNode();
        }

        public override int Next(int index, BehaviourState result, out BehaviourState ending)
        {
            // The result is SUCCESFUL whatever the child gave; with 3 children, child 2 ending
            // gives -1.
            ending = BehaviourState.SUCCESFUL;
            return index + 1 < children.Count ? index + 1 : -1;
        }
    }

    /// <summary>
    /// Editor metadata of a node class: the kinds of parents it may have, its icon.
    /// </summary>
    [global::System.AttributeUsage(global::System.AttributeTargets.Class, Inherited = true)]
    public class BehaviourNodeAttribute : global::System.Attribute
    {
        /// <summary>
        /// Matched by the editor as text, not as a type.
        /// </summary>
        public string parentTypeFilter { get; set; }

        public string iconPath { get; set; }
    }
}
