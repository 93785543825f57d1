/*
 * Checks the archetype module's tag-driven rule switching, the follow behaviour and three scene
 * utilities, all by running engine frames and then asserting on tags, rules, the blackboard and
 * scene objects. The test watcher library registers a ProximityWatcher prototype. The watcher
 * shares one environment-update subscription among all the agents it watches: the first agent to
 * arrive binds it, and the last one to leave unbinds it. On each update the watcher adds or
 * removes a tag on every watched agent, and the archetype then picks its running rule from those
 * tags.
 */
using System.Collections.Generic;
using Fentanor.AI.Behaviour;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using Fentanor.Loader;
using Fentanor.Type;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Tests.Fentanor
{
    /// <summary>A watcher as 010 writes them: it tags the agents that have an agent of another team near.</summary>
    public class ProximityWatcher : AbstractArchetypePropertyWatcher
    {
        /// <summary>
        /// Keyed by agent id, so initializing the same agent twice replaces the entry instead of
        /// adding another; its count decides when the update handler is bound and unbound.
        /// </summary>
        private Dictionary<uint, Agent> _watchingAgents = new Dictionary<uint, Agent>();
        private Environment _environment;

        /// <summary>
        /// Returns a new watcher with its own empty agent set and no environment, instead of
        /// copying this watcher's state.
        /// </summary>
        public override AbstractArchetypePropertyWatcher Clone() { return new ProximityWatcher(); }

        protected override void Initialize(Environment environment, Agent agent)
        {
            // The count is checked before the agent is added, so Watch is bound only for the first
            // agent and runs once per update however many agents are watched.
            if (_watchingAgents.Count == 0) environment.updated.Bind(Watch);
            // Kept so Dispose can unbind later; if agents arrive from different environments, the
            // last one passed wins.
            _environment = environment;
            _watchingAgents[agent.id] = agent;
        }

        public override void Dispose(Agent agent)
        {
            _watchingAgents.Remove(agent.id);
            // Mirrors the bind in Initialize: the handler goes away only when no watched agent
            // remains.
            if (_watchingAgents.Count == 0) _environment.updated.Unbind(Watch);
        }

        private void Watch(Environment environment)
        {
            // TagName has no fallback, while a missing Distance falls back to 0, and with the
            // strict comparison below a distance of 0 means every watched agent loses the tag.
            string tag = AccessData<string>(new Symbol { name = "TagName" });
            float distance = HasData<float>(new Symbol { name = "Distance" }) ? AccessData<float>(new Symbol { name = "Distance" }) : 0f;
            // The loop runs over a snapshot of the values, so handlers reached from AddTag or
            // RemoveTag can change the dictionary without breaking the enumeration.
            foreach (Agent agent in new List<Agent>(_watchingAgents.Values))
            {
                // Only agents of another team count, so the agent itself and its teammates never
                // trigger the tag; in the first test the thief is 20 units from the guard, then 2,
                // then 20 again.
                bool near = environment.agents.Exists(a => a.team != agent.team && Vector3.Distance(a.actor.position, agent.actor.position) < distance);
                // The tag is set or cleared on every update, so it follows proximity frame by
                // frame instead of latching.
                if (near) AddTag(agent, tag);
                else RemoveTag(agent, tag);
            }
        }
    }

    public class TestWatcherLibrary : AbstractWatcherLoader
    {
        /// <summary>
        /// Registers one prototype under the key proximityWatcher; the base test constructor loads
        /// this library before any archetype is read.
        /// </summary>
        public override void Load() { LoadWatcher("proximityWatcher", new ProximityWatcher()); }
    }

    public class ArchetypeAndUtilityTests : FentanorTest
    {
        [Fact]
        public void TagsFromWatchersAndNodesSwitchTheRuleThatRuns()
        {
            CreateEnvironment();
            // The guard alone gets the archetype module, on team 1, while the thief on team 2
            // starts 20 units away.
            AgentController guard = CreateAgent("Guard", Vector3.zero, c =>
            {
                c.modules |= AgentController.ModulesEnum.Archetype;
                c.tagCard.archetype = "Fentanor/Archetype/Guard";
                c.teamIndex = 1;
            });
            AgentController thief = CreateAgent("Thief", new Vector3(0, 0, 20), c => c.teamIndex = 2);
            // 0.2 s at the fixed 1/60 s frame lets the archetype settle on its starting rule
            // before anything is observed.
            RunSeconds(0.2f);
            Agent agent = guard.agent;
            Set(agent, "me", agent);
            ArchetypeModule archetype = agent.GetModule<ArchetypeModule>();
            var rules = new List<string>();
            // Bound after the starting rule is already chosen, so the initial sleep is not
            // recorded and the list holds only later changes.
            archetype.ruleChanged.Bind((m, rule) => rules.Add(rule.name));
            // The module uses the archetype instance held by the provider itself, not a copy of
            // it.
            Assert.Same(Provider<Archetype>.instance.Get("Fentanor/Archetype/Guard"), archetype.archetype);
            Assert.Equal("sleep", archetype.currentRule.name);
            Assert.Equal("rest", Get<string>(agent, "mode"));
            Assert.Equal(new List<string> { "rest" }, agent.GetModule<BehaviourModule>().GetRunningBTNames());

            // Moving the thief to 2 units away makes the watcher add ALERT, and the priority-5
            // rule then takes over while SLEEP stays set.
            thief.agent.actor.position = new Vector3(0, 0, 2);
            RunSeconds(0.2f);
            Assert.True(archetype.HasTag("ALERT"));
            Assert.True(archetype.HasTag("SLEEP"));
            Assert.Equal(5, archetype.currentRule.priority);
            Assert.Equal("alert", Get<string>(agent, "mode"));
            // SHOUTED and WARNED are set by nodes of the running rule, not by the watcher, and the
            // warned flag goes to the blackboard.
            Assert.True(archetype.HasTag("SHOUTED"));
            Assert.True(archetype.HasTag("WARNED"));
            Assert.True(Get<bool>(agent, "warned"));

            thief.agent.actor.position = new Vector3(0, 0, 20);
            RunSeconds(0.2f);
            // Exactly two rule changes occur: into alert when the thief comes near and back to
            // sleep when it leaves, after which the node-set tags are cleared.
            Assert.Equal(new[] { "alert", "sleep" }, rules);
            Assert.False(archetype.HasTag("SHOUTED"));
            Assert.False(archetype.HasTag("WARNED"));
            Assert.Equal("rest", Get<string>(agent, "mode"));
        }

        [Fact]
        public void FollowAgentBehaviourCatchesUpWithTheLeader()
        {
            CreateEnvironment();
            AgentController leader = CreateAgent("Leader", new Vector3(10, 0, 0));
            AgentController follower = CreateAgent("Follower", Vector3.zero);
            RunSeconds(0.1f);
            // Follows the leader at a 2-unit distance with no offset, starting 10 units away.
            var follow = new FollowAgentBehaviour(leader.agent, 2f, Vector3.zero);
            follow.Start(follower.agent);
            // 300 frames is 5 s at 60 frames per second; the behaviour is updated before each
            // engine step.
            for (int i = 0; i < 300; i++)
            {
                follow.Update();
                EngineLoop.Step();
            }
            float distance = Vector3.Distance(follower.agent.actor.position, leader.agent.actor.position);
            // The follower ends near the requested 2 units and has stopped, with a speed of
            // exactly 0.
            Assert.InRange(distance, 0.5f, 2.5f);
            Assert.Equal(0f, follower.agent.GetModule<LocomotionModule>().engine.speed);
        }

        [Fact]
        public void UtilitiesShowFpsForceTheFrameRateAndFillTheScene()
        {
            // The Text is added during configure, while the object is still inactive, so it
            // already exists when the FPS controller is enabled.
            Text text = Build<FPSGUIController>("Fps", c => c.gameObject.AddComponent<Text>()).GetComponent<Text>();
            // The frame rate and vsync are applied on activation, which is why they can be read
            // right after Build.
            Build<ForceFPSController>("Force", c => { c.targetFrameRate = 30; c.vsyncCount = 2; });
            Assert.Equal(30, Application.targetFrameRate);
            Assert.Equal(2, QualitySettings.vSyncCount);
            RunSeconds(0.6f);
            // With a fixed 1/60 s frame the display reads 60 to two decimals, whatever the 30
            // target set above.
            Assert.Equal("60.00 FPS", text.text);

            Terrain terrain = new GameObject("Terrain").AddComponent<Terrain>();
            terrain.terrainData.size = new Vector3(100, 10, 100);
            // Heights of 0.2 on a terrain 10 high give a surface 2 above the terrain's y of 1,
            // which is the y of 3 checked for each crate.
            terrain.terrainData.heights = new float[,] { { 0.2f, 0.2f }, { 0.2f, 0.2f } };
            terrain.transform.position = new Vector3(-50, 1, -50);
            var item = new GameObject("Crate");
            item.SetActive(false);
            GameObjectFactoryController factory = Build<GameObjectFactoryController>("Factory", c =>
            {
                c.factoryItem = item;
                c.numItem = 3;
                // With creation at start off, the crates appear while frames run, and 0.1 s (six
                // frames) is enough for all three.
                c.creationAtStart = false;
                c.targetFPS = 30;
                c.randomSize = 5f;
            });
            RunSeconds(0.1f);
            Assert.Equal(3, factory.transform.childCount);
            foreach (Transform crate in factory.transform)
            {
                Assert.Equal(3f, crate.position.y, 3);
                // The factory sits at the origin, so a random spread of 5 keeps every crate's x
                // between -5 and 5.
                Assert.InRange(crate.position.x, -5f, 5f);
            }
        }
    }
}
