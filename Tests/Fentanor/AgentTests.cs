/*
 * These tests exercise the core agent framework: an AgentController building the agent its
 * inspector fields describe, Provider reusing parsed definition files, a SmartObjectController
 * creating an object that an agent uses and then ceases, and an Environment stepping at its own
 * frequency and time scale, pausing and resuming. Two counting hooks record what the post-creation
 * controllers receive. Each test builds its scene with the FentanorTest helpers CreateEnvironment,
 * CreateAgent and Build, then advances the engine with Step or RunSeconds.
 */
using System.Collections.Generic;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Collection;
using Fentanor.Type;
using Fentanor.AI.Core.Msa.SmartObjectComponent;
using FentanorCore.AI.Core.Msa.Module.Physics;
using UnityEngine;
using Xunit;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Tests.Fentanor
{
    /// <summary>
    /// This hook records each agent passed to PostInitialization and counts UpdateAgent calls, so a
    /// test can check that it was initialized once and then kept being updated.
    /// </summary>
    public class CountingAgentHook : PostAgentCreationController
    {
        public List<Agent> initialized = new List<Agent>();
        public int updates;

        public override void PostInitialization(Agent agent) { initialized.Add(agent); }
        public override void UpdateAgent(Agent agent) { updates++; }
    }

    /// <summary>
    /// This is the smart object counterpart of CountingAgentHook, recording initialized objects and
    /// counting updates.
    /// </summary>
    public class CountingSmartObjectHook : PostSmartObjectCreationController
    {
        public List<SmartObject> initialized = new List<SmartObject>();
        public int updates;

        public override void PostInitialization(SmartObject smartObject) { initialized.Add(smartObject); }
        public override void UpdateSmartObject(SmartObject smartObject) { updates++; }
    }

    public class AgentTests : FentanorTest
    {
        /// <summary>
        /// The caller's set fills the value field that matches typeId; in the calls below, 1 is
        /// used with Int32, 2 with Single, 4 with String and 6 with Vector3.
        /// </summary>
        private static BlackboardRawData Raw(string key, int typeId, System.Action<BlackboardRawData> set)
        {
            var raw = new BlackboardRawData { key = key, typeId = typeId };
            set(raw);
            return raw;
        }

        [Fact]
        public void AgentControllerBuildsTheAgentItsInspectorDescribes()
        {
            Environment environment = CreateEnvironment();
            Agent created = null;
            AgentController controller = CreateAgent("Soldier", new Vector3(1, 0, 2), c =>
            {
                // 0x7FFF sets the low fifteen flag bits, and clearing Archetype from them leaves
                // the fourteen module types checked in the loop below.
                c.modules = (AgentController.ModulesEnum)0x7FFF & ~AgentController.ModulesEnum.Archetype;
                c.agentKey = "hero";
                // The test expects team index 2 to resolve to "Red" and job index 1 to resolve to
                // "Soldier".
                c.teamIndex = 2;
                c.jobIndex = 1;
                c.blackboardData.rawList.Add(Raw("speed", 2, r => r.SingleValue = 2.5f));
                c.blackboardData.rawList.Add(Raw("ammo", 1, r => r.Int32Value = 12));
                c.blackboardData.rawList.Add(Raw("name", 4, r => r.StringValue = "Sam"));
                c.blackboardData.rawList.Add(Raw("spawn", 6, r => r.Vector3Value = new Vector3(4, 0, 4)));
                c.agentCreated.Bind(a => created = a);
            }, new[] { "Fentanor/BT/Rest" }, new[] { "Fentanor/FSM/Scope" });
            CountingAgentHook hook = controller.gameObject.AddComponent<CountingAgentHook>();
            // The hook stays alive after initialization here so that UpdateAgent keeps being
            // counted; the smart object test leaves this flag untouched and expects its hook
            // destroyed.
            hook.destroyAfterInitialization = false;

            // In 0.1 s the agent is expected to be created, registered and updated at least twice.
            RunSeconds(0.1f);
            Agent agent = controller.agent;
            Assert.Same(agent, created);
            Assert.True(environment.HasAgent(agent));
            Assert.Same(agent, environment.GetAgentByTag("hero"));
            Assert.Equal("Red", agent.team.name);
            Assert.Equal("Soldier", agent.job.name);
            Assert.Equal(new Vector3(1, 0, 2), agent.actor.position);
            foreach (System.Type type in new[] { typeof(BodyModule), typeof(LocomotionModule), typeof(VisionModule), typeof(AuditionModule), typeof(AnimationModule), typeof(BlackboardModule), typeof(NavigationModule), typeof(BehaviourModule), typeof(ActivationModule), typeof(FsmModule), typeof(ParticlesModule), typeof(TouchModule), typeof(PhysicsModule), typeof(SmartObjectModule) })
            {
                Assert.Contains(agent.modules, m => m.GetType() == type);
            }
            Assert.Equal(2.5f, Get<float>(agent, "speed"));
            Assert.Equal(12, Get<int>(agent, "ammo"));
            Assert.Equal("Sam", Get<string>(agent, "name"));
            Assert.Equal(new Vector3(4, 0, 4), Get<Vector3>(agent, "spawn"));
            // "mode" is not among the raw entries, so its value "rest" is written after creation,
            // while the agent runs.
            Assert.Equal("rest", Get<string>(agent, "mode"));
            Assert.True(agent.GetModule<BehaviourModule>().IsBTRunning("Fentanor/BT/Rest"));
            Assert.True(agent.GetModule<FsmModule>().IsFSMRunning("Fentanor/FSM/Scope"));
            Assert.Equal(new[] { agent }, hook.initialized);
            Assert.True(hook.updates >= 2);

            Agent removed = null;
            agent.removed.Bind(a => removed = a);
            // Destroying the GameObject removes the agent. The removed signal fires, and the
            // environment, its tag lookup and the Red team's list all drop the agent.
            Object.Destroy(controller.gameObject);
            RunSeconds(0.1f);
            Assert.Same(agent, removed);
            Assert.False(environment.HasAgent(agent));
            Assert.Null(agent.environment);
            Assert.Null(environment.GetAgentByTag("hero"));
            Assert.DoesNotContain(agent, environment.GetTeamByName("Red").agents);
        }

        [Fact]
        public void DefinitionFilesAreParsedOnceForAgentsAndSmartObjects()
        {
            CreateEnvironment();
            // Walker and Guard cause the Rest tree, the Patrol graph and the Guard archetype to be
            // parsed; the instances are captured before the smart objects name the same files.
            CreateAgent("Walker", Vector3.zero, null, new[] { "Fentanor/BT/Rest" }, new[] { "Fentanor/FSM/Patrol" });
            CreateAgent("Guard", Vector3.one, c =>
            {
                c.modules |= AgentController.ModulesEnum.Archetype;
                c.tagCard.archetype = "Fentanor/Archetype/Guard";
            });
            // This step lets the controllers create their agents, so the three definitions are in
            // the providers before they are fetched.
            EngineLoop.Step();
            BehaviourTree tree = Provider<BehaviourTree>.instance.Get("Fentanor/BT/Rest");
            FSMGraph graph = Provider<FSMGraph>.instance.Get("Fentanor/FSM/Patrol");
            Archetype archetype = Provider<Archetype>.instance.Get("Fentanor/Archetype/Guard");

            Build<SmartObjectController>("Post", c =>
            {
                c.components = SmartObjectController.ComponentsEnum.Archetype;
                c.archetypeProxy.archetype = "Fentanor/Archetype/Guard";
            });
            Build<SmartObjectController>("Board", c =>
            {
                c.components = SmartObjectController.ComponentsEnum.Behaviour | SmartObjectController.ComponentsEnum.Fsm;
                c.behaviourOverwritter.bt.Add("Fentanor/BT/Rest");
                c.behaviourOverwritter.key.Add("rest");
                // With launchAtStart false, the tree and graph are only registered on the object,
                // not started.
                c.behaviourOverwritter.launchAtStart.Add(false);
                c.fsmOverwritter.fsm.Add("Fentanor/FSM/Patrol");
                c.fsmOverwritter.key.Add("patrol");
                c.fsmOverwritter.launchAtStart.Add(false);
            });
            EngineLoop.Step();
            // Assert.Same proves the providers handed back the cached instances, so naming the
            // files again did not parse them a second time.
            Assert.Same(tree, Provider<BehaviourTree>.instance.Get("Fentanor/BT/Rest"));
            Assert.Same(graph, Provider<FSMGraph>.instance.Get("Fentanor/FSM/Patrol"));
            Assert.Same(archetype, Provider<Archetype>.instance.Get("Fentanor/Archetype/Guard"));
        }

        [Fact]
        public void SmartObjectControllerCreatesOneThatAnAgentUsesAndCeases()
        {
            Environment environment = CreateEnvironment();
            SmartObjectController controller = Build<SmartObjectController>("Cover", c =>
            {
                c.transform.position = new Vector3(0, 0, 6);
                c.layer = "cover";
                c.key = "cover";
                // Including the object in the environment on LAYER is what lets
                // GetSmartObjectsByLayer("cover") return it below.
                c.includeInEnvironment = true;
                c.environmentLayerId = LAYER;
                c.components = SmartObjectController.ComponentsEnum.Behaviour;
                c.behaviourOverwritter.bt.Add("Fentanor/BT/Lean");
                c.behaviourOverwritter.key.Add("lean");
                c.behaviourOverwritter.launchAtStart.Add(true);
                c.blackboardData.rawList.Add(Raw("height", 2, r => r.SingleValue = 1.5f));
            });
            CountingSmartObjectHook hook = controller.gameObject.AddComponent<CountingSmartObjectHook>();
            AgentController user = CreateAgent("User", Vector3.zero, c => c.modules |= AgentController.ModulesEnum.SmartObject, new[] { "Fentanor/BT/SmartObject" });
            EngineLoop.Step();

            SmartObject cover = controller.smartObject;
            Assert.Same(cover, environment.GetSmartObjectsByLayer("cover")[0]);
            Assert.Equal(1.5f, cover.data.Get<float>("height"));
            Assert.True(cover.HasComponent<BehaviourSmartObjectComponent>());
            Assert.Equal(new[] { cover }, hook.initialized);
            // Unity's overloaded == makes a destroyed component compare equal to null, so this
            // checks that the hook was destroyed after its single PostInitialization call.
            Assert.True(hook == null);

            Agent agent = user.agent;
            SmartObjectModule module = agent.GetModule<SmartObjectModule>();
            var events = new List<string>();
            module.used.Bind((m, so) => events.Add("used " + so.name));
            module.ceased.Bind((m, so) => events.Add("ceased " + so.name));
            // After the cover is written to the agent's "cover" key, the agent, running the
            // SmartObject tree, is expected within 0.1 s to use the cover, run its "lean" tree and
            // set "leaning".
            Set(agent, "cover", cover);
            RunSeconds(0.1f);
            Assert.Same(cover, module.GetCurrentSmartObject("cover"));
            Assert.True(agent.GetModule<BehaviourModule>().IsBTRunning("lean"));
            Assert.True(Get<bool>(agent, "leaning"));

            // After 0.3 s more the use has ended: "lean" has stopped and the signals fired exactly
            // once each, used before ceased.
            RunSeconds(0.3f);
            Assert.Null(module.GetCurrentSmartObject("cover"));
            Assert.False(agent.GetModule<BehaviourModule>().IsBTRunning("lean"));
            Assert.Equal(new[] { "used Cover", "ceased Cover" }, events);
        }

        [Fact]
        public void EnvironmentStepsAtItsFrequencyAndTimeScaleAndPauses()
        {
            // Frequency 10 and time scale 2: in 0.3 real seconds, 0.6 s of environment time at 10
            // steps per second gives about 6 steps, checked as the range 5 to 7.
            Environment environment = CreateEnvironment(10, 2f);
            int steps = 0;
            environment.updated.Bind(e => steps++);
            // Five ticks and a stopped timer by 0.3 s fit a 0.5 s run with 0.1 s ticks counted in
            // environment time, which at scale 2 passes in 0.25 real seconds.
            var timer = new Timer(0.5f, 0.1f, false, environment);
            int ticks = 0;
            timer.ticked.Bind(t => ticks++);
            AgentController walker = CreateAgent("Walker", Vector3.zero, c => c.engine.targetSpeed = 1f);
            EngineLoop.Step();
            timer.Start();
            walker.agent.GetModule<LocomotionModule>().MoveTo(new Vector3(0, 0, 100));

            RunSeconds(0.3f);
            Assert.InRange(steps, 5, 7);
            Assert.False(timer.isRunning);
            Assert.Equal(5, ticks);
            float walked = walker.agent.actor.position.z;
            // At speed 1 for 0.6 s of environment time the walker covers about 0.6, checked as the
            // range 0.3 to 0.7.
            Assert.InRange(walked, 0.3f, 0.7f);

            // While the environment is paused, neither the step count nor the walker's position
            // may change over 0.5 s.
            environment.Pause(Time.realtimeSinceStartup);
            RunSeconds(0.5f);
            Assert.InRange(steps, 5, 7);
            Assert.Equal(walked, walker.agent.actor.position.z);

            environment.Resume(Time.realtimeSinceStartup);
            RunSeconds(0.5f);
            // Paused time is not made up after resuming: 0.5 real seconds adds about 10 steps
            // (about 16 in all) and about 1.0 of walking.
            Assert.InRange(steps, 14, 18);
            Assert.InRange(walker.agent.actor.position.z - walked, 0.8f, 1.2f);
        }
    }
}
