using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa.Module.FSM
{
    /// <summary>
    /// How the FSM treats the action of the current state for an agent: evaluated at each step, holding
    /// the state until the agent's removal is done, or ending the FSM.
    /// </summary>
    public enum FSMEvaluationEnum
    {
        EVALUATE = 0,
        WAIT_FOR_AGENT = 1,
        TERMINATE = 2
    }

    /// <summary>
    /// Base of the actions, connections and flavours of an FSM graph: Initialize() when the agent enters
    /// the state they belong to (or leaves from, for a connection), Terminate() when it leaves it.
    /// </summary>
    public abstract class AbstractFSMNode : AbstractSymbolNode
    {
        internal FSMGraph graph = null;

        public virtual void Initialize()
        {
        }

        public virtual void Terminate()
        {
        }
    }

    /// <summary>
    /// The action of a state: Evaluate() at each step until StopEvaluation(); Interupt() when the state is
    /// left while it is still evaluated, Terminate() when left after.
    /// </summary>
    public abstract class AbstractFSMAction : AbstractFSMNode
    {
        /// <summary>
        /// Per agent choices by agent id; an agent with no entry falls back to evaluateMethod.
        /// </summary>
        private Dictionary<uint, FSMEvaluationEnum> _methods = new Dictionary<uint, FSMEvaluationEnum>();

        public FSMEvaluationEnum evaluateMethod = FSMEvaluationEnum.EVALUATE;

        public abstract AbstractFSMAction Clone();

        public abstract void Evaluate();

        public virtual void Interupt()
        {
        }

        /// <summary>Called when the FSM stops for the agent.</summary>
        public virtual void Clean()
        {
        }

        /// <summary>Done: Evaluate() is not called again in this state.</summary>
        public void StopEvaluation()
        {
            // Acts for the agent current on this action, so it must be called while that agent is
            // being evaluated; without a graph it does nothing.
            if (graph != null) graph.StopEvaluation(_currentAgent);
        }

        /// <summary>Ends the FSM for the current agent.</summary>
        public void KillExecution()
        {
            if (graph != null) graph.Kill(_currentAgent);
        }

        /// <summary>Stops evaluating and holds the state's transitions for the seconds given.</summary>
        public void Wait(float seconds)
        {
            if (graph != null) graph.Wait(_currentAgent, seconds);
        }

        public void SetEvaluationMethodFor(Agent agent, FSMEvaluationEnum method)
        {
            // A null agent is ignored.
            if (agent != null) _methods[agent.id] = method;
        }

        internal FSMEvaluationEnum GetEvaluationMethodFor(Agent agent)
        {
            FSMEvaluationEnum method;
            return _methods.TryGetValue(agent.id, out method) ? method : evaluateMethod;
        }

        internal void ClearEvaluationMethodFor(Agent agent)
        {
            _methods.Remove(agent.id);
        }
    }

    /// <summary>
    /// A transition's condition: Evaluate() gives 1 when it fires, 0 when not; timeSpent is the time the
    /// agent has spent in the source state.
    /// </summary>
    public abstract class AbstractFSMConnection : AbstractFSMNode
    {
        /// <summary>
        /// Held on the connection itself, not per agent.
        /// </summary>
        public float timeSpent = 0f;

        public abstract AbstractFSMConnection Clone();

        public abstract float Evaluate();
    }

    /// <summary>
    /// A flavour of a state: the flavours of a state run one after the other when the agent enters it,
    /// each Evaluate()d once and done when it calls Terminate(). While a lock scope is open the FSM holds
    /// its transitions.
    /// </summary>
    public abstract class AbstractFSMFlavour : AbstractFSMNode
    {
        public abstract AbstractFSMFlavour Clone();

        public abstract void Evaluate();

        /// <summary>Done for the current agent: the next flavour runs.</summary>
        public override void Terminate()
        {
            // Reports done for the agent current now; with no graph or a null agent nothing
            // happens.
            TerminateFor(_currentAgent);
        }

        public void TerminateFor(Agent agent)
        {
            if (graph != null && agent != null) graph.FlavourDone(this, agent);
        }

        public void OpenLockScope()
        {
            // Each open adds 1 and each close takes 1 away, for the current agent, so opens and
            // closes must pair up.
            if (graph != null) graph.LockScope(_currentAgent, 1);
        }

        public void CloseLockScope()
        {
            if (graph != null) graph.LockScope(_currentAgent, -1);
        }
    }
}
