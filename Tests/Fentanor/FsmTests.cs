/*
 * Runs finite state machines on agents and checks which state each one is in. Each check looks up
 * the parsed FSMGraph by path through Provider and asks it for the agent's current state. Machines
 * come either from an FSM path passed to CreateAgent, or are parsed and started on an FsmModule
 * added by hand, in one case from inline JSON text. Time advances with RunSeconds or single
 * EngineLoop.Step calls, after which the tests check positions, blackboard values, animator
 * parameters, mail and whether the agent still exists.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Collection;
using UnityEngine;
using Xunit;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Tests.Fentanor
{
    public class FsmTests : FentanorTest
    {
        /// <summary>
        /// Reads the agent's current state from the graph registered under the path. The patrol
        /// test expects null here once the machine has finished.
        /// </summary>
        private static FSMState State(AgentController controller, string fsm)
        {
            return Provider<FSMGraph>.instance.Get(fsm).GetCurrentState(controller.agent);
        }

        [Fact]
        public void PatrolMovesWaitsCountsAndStops()
        {
            CreateEnvironment();
            Animator animator = null;
            AgentController walker = CreateAgent("Walker", Vector3.zero, c =>
            {
                c.modules |= AgentController.ModulesEnum.Animation;
                animator = c.gameObject.AddComponent<Animator>();
                c.animations.animatorWrappers.Add(new AnimatorWrapper { animator = animator });
                // 'goal' is seeded through the controller's raw blackboard list at creation,
                // instead of with Set afterwards.
                c.blackboardData.rawList.Add(new BlackboardRawData { key = "goal", typeId = 6, Vector3Value = new Vector3(2, 0, 0) });
            }, null, new[] { "Fentanor/FSM/Patrol" });
            // At 0.5 s the machine is in 'go', with the Walk flag set on the animator.
            RunSeconds(0.5f);
            Assert.Equal("go", State(walker, "Fentanor/FSM/Patrol").name);
            Assert.True(animator.GetBool("Walk"));

            // By 1.5 s it waits at exactly (2,0,0), the seeded goal.
            RunSeconds(1f);
            Assert.Equal("wait", State(walker, "Fentanor/FSM/Patrol").name);
            Assert.Equal(new Vector3(2, 0, 0), walker.agent.actor.position);
            // By 3 s it has counted 2 laps and stopped, leaving no current state.
            RunSeconds(1.5f);
            Assert.Equal(2, Get<int>(walker.agent, "laps"));
            Assert.Null(State(walker, "Fentanor/FSM/Patrol"));

            // A finished machine is dropped from the running names. Running it again by path
            // starts over in 'go' at once, before any time passes.
            FsmModule fsm = walker.agent.GetModule<FsmModule>();
            Assert.Empty(fsm.GetRunningFSMNames());
            fsm.Run("Fentanor/FSM/Patrol");
            Assert.Equal("go", State(walker, "Fentanor/FSM/Patrol").name);
        }

        [Fact]
        public void ADynamicMoveFollowsATargetThatDriftsLessThanItsDeltaEachStep()
        {
            CreateEnvironment();
            AgentController leader = CreateAgent("Leader", new Vector3(0, 0, 4));
            AgentController follower = CreateAgent("Follower", Vector3.zero);
            EngineLoop.Step();
            Set(follower.agent, "leader", leader.agent);
            // The module is added by hand and the machine is built from inline JSON. It has one
            // 'follow' state with a Dynamic move whose parameters are the 'leader' variable and
            // the float 1.
            follower.agent.AddModule(new FsmModule(new BehaviourBrain()));
            follower.agent.GetModule<FsmModule>().Run("follow", global::Fentanor.Parser.FSMParser.ParseFSM(Json.Parser.JSON.CreateFromText(
                "{ \"initial\": 0, \"states\": [ { \"name\": \"follow\", \"action\": \"Locomotion/Move [Dynamic]\", \"params\": [{ \"var\": \"leader\" }, { \"float\": 1 }] } ] }")));
            // 240 steps each push the leader 0.01 along x, 2.4 in all. The follower must pass x 1,
            // which a move toward the leader's first position at x 0 would never do.
            for (int i = 0; i < 240; i++)
            {
                leader.agent.actor.position += new Vector3(0.01f, 0, 0);
                EngineLoop.Step();
            }
            Assert.True(follower.agent.actor.position.x > 1f);
        }

        [Fact]
        public void SentinelPicksFiltersWritesAndMailsTheAgentItSees()
        {
            Environment environment = CreateEnvironment();
            // Sentinel and Ally are team 1, while Front and Far, both job 2, are team 2.
            AgentController sentinel = CreateAgent("Sentinel", Vector3.zero, c => c.teamIndex = 1);
            CreateAgent("Ally", new Vector3(0, 0, 3), c => { c.teamIndex = 1; c.jobIndex = 2; });
            AgentController front = CreateAgent("Front", new Vector3(0, 0, 8), c => { c.teamIndex = 2; c.jobIndex = 2; });
            AgentController far = CreateAgent("Far", new Vector3(3, 0, 9), c => { c.teamIndex = 2; c.jobIndex = 2; });
            RunSeconds(0.1f);
            Set(sentinel.agent, "me", sentinel.agent);
            sentinel.agent.AddModule(new FsmModule(new BehaviourBrain()));
            sentinel.agent.GetModule<FsmModule>().Run("sentinel", global::Fentanor.Parser.FSMParser.Parse("Fentanor/FSM/Sentinel"));

            // Within 0.8 s the machine has picked Front as target and Far as the last agent. It
            // has written 'hit' = 7 only on Far's blackboard, not on its own or Front's, and
            // mailed 'surrender' to Far.
            RunSeconds(0.8f);
            Assert.Same(front.agent, Get<Agent>(sentinel.agent, "target"));
            Assert.Equal(3, Get<AgentSet>(sentinel.agent, "seen").agents.Count);
            Assert.Equal(new[] { front.agent, far.agent }, Get<AgentSet>(sentinel.agent, "seen"));
            Assert.Same(far.agent, Get<Agent>(sentinel.agent, "last"));
            Assert.Equal(7, Get<int>(far.agent, "hit"));
            Assert.False(sentinel.agent.GetModule<BlackboardModule>().data.ContainKey("hit"));
            Assert.False(front.agent.GetModule<BlackboardModule>().data.ContainKey("hit"));
            Assert.NotNull(far.agent.GetModule<MailboxModule>().GetMail("surrender"));
            Assert.Equal("done", State(sentinel, "Fentanor/FSM/Sentinel").name);
        }

        [Fact]
        public void LockScopeHoldsTheStateUntilItsAnimationEndsAndMailEndsTheAgent()
        {
            Environment environment = CreateEnvironment();
            Animator animator = null;
            AgentController shooter = CreateAgent("Shooter", Vector3.zero, c =>
            {
                c.modules |= AgentController.ModulesEnum.Animation;
                animator = c.gameObject.AddComponent<Animator>();
                c.animations.animatorWrappers.Add(new AnimatorWrapper { animator = animator });
            }, null, new[] { "Fentanor/FSM/Scope" });
            // In 0.5 s the machine enters 'shoot', which sets Ammo to 4 and raises Shoot.
            RunSeconds(0.5f);
            Assert.Equal("shoot", State(shooter, "Fentanor/FSM/Scope").name);
            Assert.Equal(4, animator.GetInteger("Ammo"));
            Assert.True(animator.GetBool("Shoot"));

            // The state stays locked until its animation ends, so playing Shoot and then Idle lets
            // it move on to 'idle'.
            animator.Play("Shoot");
            animator.Play("Idle");
            RunSeconds(0.1f);
            Assert.Equal("idle", State(shooter, "Fentanor/FSM/Scope").name);

            Agent agent = shooter.agent;
            // A separate MailboxModule sends 'bye' with a null sender. Within 0.2 s the agent
            // leaves the environment, and its controller compares equal to null under Unity's
            // rules for destroyed objects.
            new MailboxModule().SendTo(agent, new Mail(null, "bye"));
            RunSeconds(0.2f);
            Assert.False(environment.HasAgent(agent));
            Assert.True(shooter == null);
        }
    }
}
