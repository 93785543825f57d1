/*
 * Base for the Fentanor tests: each test object loads the behaviour-tree, FSM and test watcher
 * libraries and fixes the frame duration, so every test starts with the same keys registered and
 * with reproducible time. Build creates a disabled object, runs the caller's configuration and
 * then activates the object, and CreateEnvironment and CreateAgent both go through it. Set and Get
 * read and write an agent's blackboard, and RunSeconds turns a duration into a whole number of
 * engine frames.
 */
using System.Collections.Generic;
using Fentanor.AI.BT;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.FSM;
using Tests.Framework;
using UnityEngine;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Tests.Fentanor
{
    /// <summary>
    /// Base of the Fentanor tests: the node libraries loaded, scene objects built in code as the
    /// inspector would fill them (inactive while their fields are set), frames run by the engine loop.
    /// </summary>
    public abstract class FentanorTest : ContextTest
    {
        /// <summary>
        /// Used both as the default object layer in Build and as each agent's environment layer id
        /// in CreateAgent, so agents and the scene share one layer.
        /// </summary>
        public const int LAYER = 8;

        protected FentanorTest()
        {
            // xUnit creates a new test-class instance for every test, so these libraries are
            // loaded again before each test.
            new BTLibrary().Load();
            new FSMLibrary().Load();
            new TestWatcherLibrary().Load();
            // A fixed step makes frame counts, movement and the FPS reading reproducible.
            EngineLoop.frameDuration = 1f / 60f;
        }

        protected static T Build<T>(string name, System.Action<T> configure, int layer = LAYER) where T : MonoBehaviour
        {
            var go = new GameObject(name);
            go.layer = layer;
            // Disabling the object before AddComponent defers the component's Awake and OnEnable
            // until SetActive(true), so they see the values set by configure.
            go.SetActive(false);
            T component = go.AddComponent<T>();
            configure(component);
            go.SetActive(true);
            return component;
        }

        protected static Environment CreateEnvironment(int frequency = 60, float timeScale = 1f)
        {
            return Build<EnvironmentController>("Environment", c =>
            {
                c.frequency = frequency;
                c.timeScale = timeScale;
                // Every environment gets the same two teams and two jobs.
                c.teams = new List<Team> { new Team("Blue"), new Team("Red") };
                c.jobs = new List<Job> { new Job("Soldier"), new Job("Scout") };
            }).environment;
        }

        /// <summary>
        /// An agent with body, locomotion, vision, blackboard and the trees and FSMs given (launched at start).
        /// </summary>
        protected static AgentController CreateAgent(string name, Vector3 position, System.Action<AgentController> configure = null, string[] bts = null, string[] fsms = null)
        {
            // Each tree or FSM name is used both as the resource and as its key and is launched at
            // start; the behaviour and FSM modules are switched on only if at least one name is
            // given, and the three lists of each stay index-aligned.
            return Build<AgentController>(name, c =>
            {
                c.transform.position = position;
                c.environmentLayerId = LAYER;
                c.modules = AgentController.ModulesEnum.Body | AgentController.ModulesEnum.Locomotion | AgentController.ModulesEnum.Vision | AgentController.ModulesEnum.Blackboard;
                foreach (string bt in bts ?? new string[0])
                {
                    c.modules |= AgentController.ModulesEnum.Behaviour;
                    c.behaviour.bt.Add(bt);
                    c.behaviour.key.Add(bt);
                    c.behaviour.launchAtStart.Add(true);
                }
                foreach (string fsm in fsms ?? new string[0])
                {
                    c.modules |= AgentController.ModulesEnum.FSM;
                    c.fsm.fsm.Add(fsm);
                    c.fsm.key.Add(fsm);
                    c.fsm.launchAtStart.Add(true);
                }
                // The caller's configure runs last, so it can add modules or override these
                // defaults, as the archetype test does by adding the Archetype module.
                if (configure != null) configure(c);
            });
        }

        protected static void Set<T>(Agent agent, string key, T value)
        {
            // CreateAgent always includes the blackboard module, so these helpers work on any
            // agent it builds.
            agent.GetModule<BlackboardModule>().data.Set<T>(key, value);
        }

        protected static T Get<T>(Agent agent, string key)
        {
            return agent.GetModule<BlackboardModule>().data.Get<T>(key);
        }

        protected static void RunSeconds(float seconds)
        {
            // The count is rounded up, so at least the requested time passes; 1 s gives 60 frames.
            EngineLoop.RunFrames(Mathf.CeilToInt(seconds / EngineLoop.frameDuration));
        }
    }
}
