/*
 * Drives behaviour trees on agents and checks where each tree stands, using the helpers inherited
 * from FentanorTest. CreateEnvironment builds a world, CreateAgent places agents and can start
 * trees by path, and RunSeconds or EngineLoop.Step advance time. Assertions then read the current
 * node, node states, blackboard values, animator parameters and positions. Trees either come with
 * the agent, are parsed with BehaviourParser and started on a BehaviourModule added by hand, or
 * are built node by node in code. Each test begins by creating its own environment.
 */
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Collection;
using Fentanor.Enum;
using Fentanor.Parser;
using UnityEngine;
using Xunit;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Tests.Fentanor
{
    /// <summary>
    /// CreateEnvironment, CreateAgent, Build, RunSeconds, Get, Set and LAYER are not declared here
    /// and come from the FentanorTest base.
    /// </summary>
    public class BehaviourTreeTests : FentanorTest
    {
        /// <summary>
        /// GetBehaviourTree takes the same name the tree was started under, which here is its
        /// definition path.
        /// </summary>
        private static BehaviourModule Behaviour(AgentController controller)
        {
            return controller.agent.GetModule<BehaviourModule>();
        }

        [Fact]
        public void StructureNodesWaitSelectAndBreakLoops()
        {
            CreateEnvironment();
            // The fourth argument names the trees the agent starts with. The third is a setup
            // callback for the controller in other calls, and it is null here.
            AgentController controller = CreateAgent("Runner", Vector3.zero, null, new[] { "Fentanor/BT/Structure" });
            // At 0.3 s the tree must still be held by its wait node, with nothing yet written
            // under 'selected'.
            RunSeconds(0.3f);
            Agent agent = controller.agent;
            BehaviourTree tree = Behaviour(controller).GetBehaviourTree("Fentanor/BT/Structure");
            Assert.IsType<WaitActionNode>(tree.GetCurrentNode(agent));
            Assert.False(agent.GetModule<BlackboardModule>().data.ContainKey("selected"));

            // By 0.7 s in all, the wait is over. The selector has written 1, the lambda node has
            // run, and the tree has stopped on a pause node that reports RUNNING.
            RunSeconds(0.4f);
            Assert.Equal(1, Get<int>(agent, "selected"));
            Assert.True(Get<bool>(agent, "lambda"));
            AbstractBehaviourNode paused = tree.GetCurrentNode(agent);
            Assert.IsType<PauseEvaluationActionNode>(paused);
            Assert.Equal(BehaviourState.RUNNING, paused.state);
            // The node list is indexed in parse order, so index 4 ties this check to the layout of
            // the Structure file.
            Assert.Equal(BehaviourState.FAILED, tree.nodes[4].state);

            // The loop tree is parsed apart from any module and driven by hand, so InitializeAgent
            // sets the agent up before the first Update.
            BehaviourTree loop = BehaviourParser.Parse("Fentanor/BT/Loop");
            loop.InitializeAgent(agent);
            // This runs at most ten updates. The i == 0 term forces the first Update before
            // GetCurrentNode is read, and the loop stops early once no node is current. The
            // asserts then require exactly three rounds, no current node and a root left in Break.
            for (int i = 0; i < 10 && (i == 0 || loop.GetCurrentNode(agent) != null); i++) loop.Update(agent);
            Assert.Equal(3, Get<int>(agent, "loops"));
            Assert.Null(loop.GetCurrentNode(agent));
            Assert.Equal(BehaviourState.Break, loop.root.state);

            // an agent without a parent fails the node that asks for it, and the tree goes on
            var orphan = new BehaviourTree();
            // A single node is added and made root by hand, with no parser involved.
            orphan.AddNode(new global::CyneTor.AI.BehaviourNode.GetParentAgentActionNode());
            orphan.root = orphan.nodes[0];
            orphan.InitializeAgent(agent);
            // Two updates run before the checks, which expect the tree to have finished with no
            // current node.
            orphan.Update(agent);
            orphan.Update(agent);
            Assert.Null(orphan.GetCurrentNode(agent));
            Assert.Equal(BehaviourState.FAILED, orphan.root.state);
        }

        [Fact]
        public void LocomotionNodesMoveToPointsAndAgentsAndDecoratorsInterrupt()
        {
            CreateEnvironment();
            AgentController leader = CreateAgent("Leader", new Vector3(6, 0, 0));
            // The setup callback gives the walker an engine target speed of 4.
            AgentController walker = CreateAgent("Walker", Vector3.zero, c => c.engine.targetSpeed = 4f);
            EngineLoop.Step();
            // These keys give the Locomotion tree its point target and its agent target.
            Set(walker.agent, "goal", new Vector3(0, 0, 4));
            Set(walker.agent, "leader", leader.agent);
            // Here the module is added and the tree is started by hand under the name 'walk',
            // instead of being passed to CreateAgent.
            walker.agent.AddModule(new BehaviourModule(new BehaviourBrain()));
            walker.agent.GetModule<BehaviourModule>().Run("walk", BehaviourParser.Parse("Fentanor/BT/Locomotion"));

            // At speed 4, 1.6 s allows up to 6.4 units, more than the 4 to the goal at (0,0,4).
            // From the goal, the leader at (6,0,0) is about 7.2 away, so the walker must have
            // arrived without yet closing on it.
            RunSeconds(1.6f);
            Assert.True(Get<bool>(walker.agent, "arrived"));
            Assert.True(Vector3.Distance(walker.agent.actor.position, leader.agent.actor.position) > 1f);
            // After 2.5 s more, it must be within 0.6 of the leader with its locomotion stopped.
            RunSeconds(2.5f);
            Assert.True(Vector3.Distance(walker.agent.actor.position, leader.agent.actor.position) < 0.6f);
            Assert.False(walker.agent.GetModule<LocomotionModule>().running);

            AgentController guard = CreateAgent("Guard", new Vector3(0, 0, 20));
            AgentController intruder = CreateAgent("Intruder", new Vector3(20, 0, 20));
            EngineLoop.Step();
            Set(guard.agent, "goal", new Vector3(0, 0, 40));
            Set(guard.agent, "intruder", intruder.agent);
            guard.agent.AddModule(new BehaviourModule(new BehaviourBrain()));
            guard.agent.GetModule<BehaviourModule>().Run("guard", BehaviourParser.Parse("Fentanor/BT/Guard"));
            // In 0.5 s the guard must pass z 20.5 on its way from z 20 toward the goal at z 40.
            RunSeconds(0.5f);
            float before = guard.agent.actor.position.z;
            Assert.True(before > 20.5f);
            // Placing the intruder 1 unit beside the guard must interrupt the move. Over the next
            // 0.5 s, z may rise by 0.2 at most, and locomotion must stop.
            intruder.agent.actor.position = guard.agent.actor.position + new Vector3(1, 0, 0);
            RunSeconds(0.5f);
            Assert.InRange(guard.agent.actor.position.z, before, before + 0.2f);
            Assert.False(guard.agent.GetModule<LocomotionModule>().running);
        }

        [Fact]
        public void AnimationNodesSetParametersAndWaitForStatesAndClips()
        {
            CreateEnvironment();
            Animator animator = null;
            AgentController controller = CreateAgent("Gunner", Vector3.zero, c =>
            {
                // The Animation flag is added to the controller's modules and the new Animator is
                // wrapped for it, which gives the tree's animation nodes an animator to act on.
                c.modules |= AgentController.ModulesEnum.Animation;
                animator = c.gameObject.AddComponent<Animator>();
                c.animations.animatorWrappers.Add(new AnimatorWrapper { animator = animator });
            }, new[] { "Fentanor/BT/Animation" });
            // 0.1 s is enough for the parameter nodes to write Aim, Fire, Ammo 3, Speed 2.5 and
            // Crouch. 'reloaded' stays false until the animator reaches what the tree waits for.
            RunSeconds(0.1f);
            Agent agent = controller.agent;
            Assert.True(animator.GetBool("Aim"));
            Assert.True(animator.GetBool("Fire"));
            Assert.Equal(3, animator.GetInteger("Ammo"));
            Assert.Equal(2.5f, animator.GetFloat("Speed"));
            Assert.True(animator.GetBool("Crouch"));
            Assert.False(Get<bool>(agent, "reloaded"));

            // Reload and then Fire are played before the next run. Afterwards 'reloaded' is true
            // and the tree sits on a clip wait node, which gives way to the pause node only after
            // Idle is played.
            animator.Play("Reload");
            animator.Play("Fire");
            RunSeconds(0.1f);
            Assert.True(Get<bool>(agent, "reloaded"));
            Assert.IsType<global::Fentanor.AI.BT.Action.Animation.WaitAnimationClipActionNode>(Behaviour(controller).GetBehaviourTree("Fentanor/BT/Animation").GetCurrentNode(agent));
            animator.Play("Idle");
            RunSeconds(0.1f);
            Assert.IsType<PauseEvaluationActionNode>(Behaviour(controller).GetBehaviourTree("Fentanor/BT/Animation").GetCurrentNode(agent));
        }

        [Fact]
        public void SymbolAgentSetMathAndSceneNodes()
        {
            Environment environment = CreateEnvironment();
            // Cover is a smart object at z -2, two units from Self at the origin, which is the
            // distance later expected in 'dso'.
            SmartObjectController cover = Build<SmartObjectController>("Cover", c => c.transform.position = new Vector3(0, 0, -2));
            // Self and Ally share team 1, while Front and Side are team 2. Side also carries the
            // agent key 'leader'.
            AgentController self = CreateAgent("Self", Vector3.zero, c => { c.teamIndex = 1; c.jobIndex = 1; });
            AgentController ally = CreateAgent("Ally", new Vector3(0, 0, 3), c => { c.teamIndex = 1; c.jobIndex = 2; });
            AgentController front = CreateAgent("Front", new Vector3(0, 0, 8), c => { c.teamIndex = 2; c.jobIndex = 2; });
            AgentController side = CreateAgent("Side", new Vector3(10, 0, 0), c => { c.teamIndex = 2; c.jobIndex = 1; c.agentKey = "leader"; });
            // A drone prefab with an AgentController on the test layer is registered as a resource
            // for the Scene tree to spawn.
            var drone = new GameObject("Drone");
            drone.AddComponent<AgentController>().environmentLayerId = LAYER;
            Resources.Register("Fentanor/Prefabs/Drone", drone);
            EngineLoop.Step();
            Agent agent = self.agent;
            Set(agent, "me", agent);
            Set(agent, "leader", side.agent);
            Set(agent, "cover", cover.smartObject);
            BehaviourModule module = new BehaviourModule(new BehaviourBrain());
            agent.AddModule(module);
            // All four trees run side by side in one module, each under its own name.
            foreach (string bt in new[] { "Symbols", "AgentSet", "Math", "Scene" }) module.Run(bt, BehaviourParser.Parse("Fentanor/BT/" + bt));
            Agent spawned = null;
            // The handler is bound before time runs, so the agent added by the spawn is captured.
            environment.agentAdded.Bind(a => spawned = a);
            RunSeconds(0.1f);

            Assert.Equal(new Vector3(1, 2, 3), Get<Vector3>(agent, "v3"));
            Assert.Equal(new Vector2(4, 5), Get<Vector2>(agent, "v2"));
            Assert.Equal(Quaternion.identity, Get<Quaternion>(agent, "q"));
            Assert.Equal("hi", Get<string>(agent, "s"));
            Assert.Same(side.agent, Get<Agent>(agent, "found"));
            Assert.Same(side.agent, Get<Agent>(agent, "copy"));
            Assert.False(Get<bool>(agent, "nobodyDefined"));

            // Reads the count of the agent set stored under the given key.
            int Count(string key) { return Get<AgentSet>(agent, key).Count; }
            // 'all' must hold 3 of the four placed agents, and 'enemies' must count the two of
            // team 2.
            Assert.Equal(new[] { 3, 2, 1, 2, 2, 3, 1, 3 }, new[] { Count("all"), Count("enemies"), Count("allies"), Count("red"), Count("scouts"), Count("visible"), Count("leaderSet"), Count("both") });
            Assert.Equal(new[] { 1, 2, 2, 2, 2 }, new[] { Count("near"), Count("ahead"), Count("cone"), Count("allScouts"), Count("allRed") });
            // The expected orders agree with both creation order and distance from Self: Ally at
            // 3, Front at 8, Side at 10. So 'first' is Ally, 'last' is Side, 'lastTwo' runs back
            // from the end, and 'enemiesButFirst' drops Front.
            Assert.Same(ally.agent, Get<Agent>(agent, "first"));
            Assert.Same(side.agent, Get<Agent>(agent, "last"));
            Assert.Contains(Get<Agent>(agent, "random"), Get<AgentSet>(agent, "all").agents);
            Assert.Equal(new[] { ally.agent, front.agent }, Get<AgentSet>(agent, "firstTwo").agents);
            Assert.Equal(new[] { side.agent, front.agent }, Get<AgentSet>(agent, "lastTwo").agents);
            Assert.Equal(new[] { side.agent }, Get<AgentSet>(agent, "enemiesButFirst").agents);

            // 'd' matches the 10 units to Side, 'dso' the 2 units to Cover, and 'dss' is a zero
            // distance. The first two are compared to three decimal places.
            Assert.Equal(10f, Get<float>(agent, "d"), 3);
            Assert.Equal(2f, Get<float>(agent, "dso"), 3);
            Assert.Equal(0f, Get<float>(agent, "dss"));
            Assert.Equal(2.5f, Get<float>(agent, "sum"));
            Assert.Equal(2, Get<int>(agent, "diff"));
            Assert.Equal(3f, Get<float>(agent, "prod"));
            Assert.Equal(3.5f, Get<float>(agent, "quot"));
            Assert.Equal(10, Get<int>(agent, "clamped"));
            Assert.True(Get<bool>(agent, "far"));
            Assert.True(Get<bool>(agent, "two"));
            Assert.False(Get<bool>(agent, "near"));

            // The spawned agent arrives through agentAdded and is stored under 'spawned', but it
            // is no longer in the environment afterwards. The gameObject == null check uses
            // Unity's equality, which is true for a destroyed object.
            Assert.NotNull(spawned);
            Assert.Same(spawned, Get<Agent>(agent, "spawned"));
            Assert.Equal("Blue", spawned.team.name);
            Assert.False(environment.HasAgent(spawned));
            Assert.True(spawned.actor.gameObject == null);
        }
    }
}
