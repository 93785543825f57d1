/*
 * Drives any number of agents through one shared state graph, keeping each agent's progress in a
 * run keyed by its id. Start creates a fresh run and enters the initial state. Each Update then
 * applies the action's evaluation method for that agent, evaluates the action, advances the
 * flavour chain and tests the edges in list order. The node objects are shared, so every call sets
 * currentAgent before invoking a node. The nodes call back through StopEvaluation, Wait,
 * FlavourDone, LockScope and Kill to change only that agent's run. States and edges must be added
 * through AddState and AddEdge so their nodes get the graph reference those callbacks need.
 */
using System.Collections.Generic;

namespace Fentanor.AI.Core.Msa.Module.FSM
{
    /// <summary>
    /// A state's edges are tested in list order, so when several fire, the earliest one in the list
    /// wins.
    /// </summary>
    public class FSMState
    {
        public string name = "";

        public AbstractFSMAction action = null;

        public List<AbstractFSMFlavour> flavours = new List<AbstractFSMFlavour>();

        public List<FSMEdge> edges = new List<FSMEdge>();
    }

    /// <summary>
    /// Pairs a condition with its destination; many edges may share one target state.
    /// </summary>
    public class FSMEdge
    {
        public AbstractFSMConnection connection = null;

        public FSMState target = null;
    }

    /// <summary>
    /// A finite state machine, shared by the agents that run it; each agent has its own run: its state,
    /// the time spent there, whether the action is still evaluated, a pending wait, its flavours, its
    /// open lock scopes. At each step the action is evaluated, the flavours go on, then (unless a lock
    /// scope is open or a wait pends) the first outgoing connection that fires takes the agent to its target.
    /// </summary>
    public class FSMGraph
    {
        /// <summary>
        /// Per-agent progress; the nodes are shared, so everything that differs between agents must
        /// live here.
        /// </summary>
        private class Run
        {
            public FSMState state = null;

            public float timeSpent = 0f;

            /// <summary>
            /// Cleared by StopEvaluation or Wait. It decides whether Evaluate still runs and
            /// whether leaving calls Interupt or Terminate.
            /// </summary>
            public bool evaluating = true;

            /// <summary>
            /// Seconds left before edges may be tested again; it only counts down once the action
            /// is no longer evaluated.
            /// </summary>
            public float wait = 0f;

            /// <summary>
            /// Index of the running flavour; it equals the flavour count once every flavour of the
            /// state is done.
            /// </summary>
            public int flavour = 0;

            /// <summary>
            /// True once the current flavour has had its single Evaluate call, until FlavourDone
            /// moves on.
            /// </summary>
            public bool flavourStarted = false;

            /// <summary>
            /// Nesting count of open lock scopes; LockScope clamps it at zero.
            /// </summary>
            public int lockScopes = 0;

            /// <summary>
            /// The ended run stays in the dictionary, so GetCurrentState returns null and IsRunning
            /// returns false until a new Start replaces it.
            /// </summary>
            public bool ended = false;
        }

        /// <summary>
        /// Keyed by agent id, so two agents with the same id would share one run.
        /// </summary>
        private Dictionary<uint, Run> _runs = new Dictionary<uint, Run>();

        public string name = "";

        public List<FSMState> states = new List<FSMState>();

        public FSMState initialState = null;

        public void AddState(FSMState state)
        {
            states.Add(state);
            // Without this link the action's StopEvaluation, Wait and KillExecution do nothing.
            if (state.action != null) state.action.graph = this;
            for (int i = 0; i < state.flavours.Count; i++) state.flavours[i].graph = this;
        }

        public void AddEdge(FSMState source, FSMEdge edge)
        {
            source.edges.Add(edge);
            // The connection must not be null, since its graph is set without a check.
            edge.connection.graph = this;
        }

        /// <summary>
        /// The state the agent is in, null when it does not run the FSM.
        /// </summary>
        public FSMState GetCurrentState(Agent agent)
        {
            Run run;
            return _runs.TryGetValue(agent.id, out run) && !run.ended ? run.state : null;
        }

        public bool IsRunning(Agent agent)
        {
            Run run;
            return _runs.TryGetValue(agent.id, out run) && !run.ended;
        }

        public void Start(Agent agent)
        {
            var run = new Run();
            // Starting again replaces the agent's previous run outright; no Leave or Clean is
            // called on the old state.
            _runs[agent.id] = run;
            // With no initial state the run is ended at once, so Update ignores it.
            if (initialState == null) run.ended = true;
            else Enter(initialState, agent, run);
        }

        public void Update(Agent agent, float deltaTime)
        {
            Run run;
            if (!_runs.TryGetValue(agent.id, out run) || run.ended) return;
            FSMState state = run.state;
            // Time accumulates before anything is evaluated, so connections see it including this
            // step's deltaTime.
            run.timeSpent += deltaTime;
            AbstractFSMAction action = state.action;
            if (action != null)
            {
                FSMEvaluationEnum method = action.GetEvaluationMethodFor(agent);
                // WAIT_FOR_AGENT freezes the whole step: no flavours, no wait countdown and no
                // transitions until the method changes or the state is re-entered.
                if (method == FSMEvaluationEnum.WAIT_FOR_AGENT) return;
                if (method == FSMEvaluationEnum.TERMINATE)
                {
                    Stop(agent);
                    return;
                }
                // The wait countdown only runs after evaluation has stopped, and Wait clears
                // evaluating itself. For example, Wait(2) with 0.5 s steps holds the edges through
                // the step of the call and three more, and lets them be tested on the fourth step
                // after it.
                if (run.evaluating)
                {
                    action.currentAgent = agent;
                    action.Evaluate();
                    // Evaluate may have called KillExecution, which ends the run; going on would
                    // drive a state the agent has left.
                    if (run.ended || run.state != state) return;
                    method = action.GetEvaluationMethodFor(agent);
                    // A method other than EVALUATE set during Evaluate skips the rest of this step
                    // and takes full effect from the next one.
                    if (method != FSMEvaluationEnum.EVALUATE) return;
                }
                else if (run.wait > 0f) run.wait -= deltaTime;
            }
            RunFlavours(agent, run);
            // Edges are skipped while the run has ended or moved on, a wait is pending or a
            // flavour holds a lock scope.
            if (run.ended || run.state != state || run.wait > 0f || run.lockScopes > 0) return;
            for (int i = 0; i < state.edges.Count; i++)
            {
                AbstractFSMConnection connection = state.edges[i].connection;
                connection.currentAgent = agent;
                // Connections are shared, so this agent's time is copied in right before each
                // Evaluate.
                connection.timeSpent = run.timeSpent;
                if (connection.Evaluate() > 0f)
                {
                    // Leave runs before Enter resets the run, so it still sees the old state's
                    // evaluating flag when choosing Interupt or Terminate.
                    Leave(agent, run);
                    Enter(state.edges[i].target, agent, run);
                    return;
                }
            }
        }

        /// <summary>
        /// Each flavour gets one Evaluate. If it calls Terminate during that call, FlavourDone
        /// clears flavourStarted and the loop starts the next flavour in the same step. Otherwise
        /// the chain waits for a later Terminate.
        /// </summary>
        private void RunFlavours(Agent agent, Run run)
        {
            List<AbstractFSMFlavour> flavours = run.state.flavours;
            while (run.flavour < flavours.Count && !run.flavourStarted && !run.ended)
            {
                run.flavourStarted = true;
                flavours[run.flavour].currentAgent = agent;
                flavours[run.flavour].Evaluate();
            }
        }

        /// <summary>
        /// Resets every per-state field except lockScopes, so a scope still open carries over into
        /// the new state.
        /// </summary>
        private void Enter(FSMState state, Agent agent, Run run)
        {
            run.state = state;
            run.timeSpent = 0f;
            run.evaluating = true;
            run.wait = 0f;
            run.flavour = 0;
            run.flavourStarted = false;
            if (state.action != null)
            {
                // Dropping the per-agent method makes a re-entered state start again from the
                // action's default evaluateMethod.
                state.action.ClearEvaluationMethodFor(agent);
                state.action.currentAgent = agent;
                state.action.Initialize();
            }
            for (int i = 0; i < state.flavours.Count; i++)
            {
                state.flavours[i].currentAgent = agent;
                state.flavours[i].Initialize();
            }
            for (int i = 0; i < state.edges.Count; i++)
            {
                state.edges[i].connection.currentAgent = agent;
                state.edges[i].connection.Initialize();
            }
        }

        /// <summary>
        /// Only the action and the connections are notified on leaving; flavours get no call here.
        /// </summary>
        private void Leave(Agent agent, Run run)
        {
            FSMState state = run.state;
            if (state.action != null)
            {
                state.action.currentAgent = agent;
                // Interupt is called if the action was still being evaluated, Terminate if
                // StopEvaluation or Wait had already stopped it.
                if (run.evaluating) state.action.Interupt();
                else state.action.Terminate();
            }
            for (int i = 0; i < state.edges.Count; i++)
            {
                state.edges[i].connection.currentAgent = agent;
                state.edges[i].connection.Terminate();
            }
        }

        /// <summary>
        /// Ends the FSM for the agent, leaving its state.
        /// </summary>
        public void Stop(Agent agent)
        {
            Run run;
            if (!_runs.TryGetValue(agent.id, out run) || run.ended) return;
            // The run is marked ended before Leave, so a KillExecution made from Interupt or
            // Terminate returns at once instead of leaving twice.
            run.ended = true;
            Leave(agent, run);
            if (run.state.action != null)
            {
                run.state.action.currentAgent = agent;
                // Clean comes after Leave, so the action sees Interupt or Terminate first and
                // Clean last.
                run.state.action.Clean();
            }
        }

        internal void StopEvaluation(Agent agent)
        {
            Run run;
            if (agent != null && _runs.TryGetValue(agent.id, out run)) run.evaluating = false;
        }

        internal void Kill(Agent agent)
        {
            if (agent != null) Stop(agent);
        }

        internal void Wait(Agent agent, float seconds)
        {
            Run run;
            if (agent == null || !_runs.TryGetValue(agent.id, out run)) return;
            run.evaluating = false;
            run.wait = seconds;
        }

        /// <summary>
        /// Only the flavour that is currently running can advance the chain; a repeated or
        /// out-of-turn Terminate is ignored.
        /// </summary>
        internal void FlavourDone(AbstractFSMFlavour flavour, Agent agent)
        {
            Run run;
            if (!_runs.TryGetValue(agent.id, out run) || run.ended || run.flavour >= run.state.flavours.Count || run.state.flavours[run.flavour] != flavour) return;
            run.flavour++;
            run.flavourStarted = false;
        }

        internal void LockScope(Agent agent, int delta)
        {
            Run run;
            // For example, two opens followed by three closes leave 0, not -1, so a later single
            // open still holds the transitions.
            if (agent != null && _runs.TryGetValue(agent.id, out run)) run.lockScopes = global::System.Math.Max(0, run.lockScopes + delta);
        }
    }
}
