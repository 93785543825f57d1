/*
 * Spawns one agent at the world origin once the first environment exists, parses a behaviour tree
 * from the JSON text resource at btPath, and steps that tree once per environment update.
 * InitializationComplete waits for environment 0, either at once or through environmentAdded.
 * CreateSourceAgent then spawns the soldier, and SourceAgentReady stores the agent and parses the
 * tree, launching two frames later when autoStart is set. Launch binds EnvUpdate to the agent's
 * environment and dispatches a start event. EnvUpdate advances the tree until it finishes, then
 * either resumes after delay or dispatches a stop event, while SandboxModel scenario events toggle
 * the lock that blocks Launch.
 */
using CyneTor.Model;
using Valmetec.View;
using RenleTia;
using System.Collections;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Enum;
using Fentanor.Parser;
using Json.Parser;
using UnityEngine;
using CyneTor.Helper;
using Random = UnityEngine.Random;
using CyneTor.Type;
using System.Collections.Generic;
using CyneTor.Event;

namespace CyneTor.View {
    public class SandboxScenarioLauncherView : AbstractView {
        [HideInInspector]
        public bool loop;
        [HideInInspector]
        public float delay;
        [HideInInspector]
        public bool autoStart;
        [HideInInspector]
        public AgentController agentController;
        [HideInInspector]
        public string btPath = string.Empty;

        BehaviourTree _btTree;
        Agent _agent;
        SandboxModel _sandboxModel;
        /// <summary>
        /// Set while SandboxModel reports a running scenario and cleared when it stops; Launch
        /// returns early while it is true.
        /// </summary>
        bool _locked;
        /// <summary>
        /// Id of the node that is current right after Launch's first tree update; -1 before any
        /// Launch and after a relaunch.
        /// </summary>
        int _firstNodeId = -1;
        /// <summary>
        /// True before Launch and again once EnvUpdate decides the run is over; EnvUpdate does
        /// nothing while it is true, although its binding to the environment stays.
        /// </summary>
        bool _end = true;
        /// <summary>
        /// Caches soldier configs by prefab path so each path is resolved once.
        /// </summary>
        Dictionary<string, SoldierConfig> _resourcePathToSoldierConfig = new Dictionary<string, SoldierConfig>();
        Dictionary<int, WeaponFxConfig> _weaponFxConfigs;

        public bool locked {
            get {
                return _locked;
            }
        }

        public override void Initialize() {
            _sandboxModel = this.GetModel<SandboxModel>();
            WaitModel<ConstantModel>();
        }

        public override void InitializationComplete() {
            _sandboxModel.scenarioStarted.Bind(ScenarioStartedHandler);
            _sandboxModel.scenarioLooped.Bind(ScenarioLoopedHandler);
            _sandboxModel.scenarioStopped.Bind(ScenarioStoppedHandler);

            // Environment 0 may already exist when initialization finishes; otherwise the first
            // environmentAdded is awaited, and that handler unbinds itself so EnvironmentReady
            // runs once.
            if (EnvironmentManager.instance.GetEnvironment(0) != null) {
                EnvironmentReady();
            }
            else {
                EnvironmentManager.instance.environmentAdded.Bind(EnvionmentAddedHandler);
            }
        }

        void EnvionmentAddedHandler(int layerId) {
            EnvironmentManager.instance.environmentAdded.Unbind(EnvionmentAddedHandler);
            EnvironmentReady();
        }

        void CreateSourceAgent() {
            string prefabPath = "Prefabs/Agents/Soldiers/SamFisher/SamFisher_Low";
            string teamName = "Blue";
            if (!_resourcePathToSoldierConfig.ContainsKey(prefabPath)) {
                _resourcePathToSoldierConfig[prefabPath] = InstantiateSandboxSoldierHelper.GetSoldierConfigFromPrefabPath(prefabPath);
            }

            if (_weaponFxConfigs == null) {
                _weaponFxConfigs = InstantiateSandboxSoldierHelper.GetWeaponFxConfig();
            }

            GameObject autoAgent = InstantiateSandboxSoldierHelper.Spawn(_resourcePathToSoldierConfig[prefabPath], teamName, Vector3.zero, _weaponFxConfigs, 6, 2, 0, true);
            AgentController controller = autoAgent.GetComponent<AgentController>();
            // The Agent only exists once the spawned controller raises agentCreated, so tree
            // parsing waits for SourceAgentReady.
            controller.agentCreated.Bind(SourceAgentReady);
        }

        void SourceAgentReady(Agent agent) {
            _agent = agent;
            // Resources.Load returns null for a missing path, so btPath must name an existing
            // TextAsset or reading .text throws.
            _btTree = BehaviourParser.ParseBehaviour(JSON.CreateFromText(Resources.Load<TextAsset>(btPath).text));
            if (autoStart) {
                StartCoroutine("LaunchBT");
            }
        }

        void EnvironmentReady() {
            CreateSourceAgent();
        }
        IEnumerator LaunchBT() {
            yield return null;
            yield return null;
            Launch();
        }

        void ScenarioStartedHandler() {
            _locked = true;
        }

        void ScenarioLoopedHandler() { }

        void ScenarioStoppedHandler() {
            _locked = false;
        }

        public void Launch() {
            if (_locked) {
                return;
            }

            // An assigned agentController with a live agent replaces the spawned agent as the one
            // the tree runs on.
            if (agentController != null && agentController.agent != null) {
                _agent = agentController.agent;
            }

            _btTree.InitializeAgent(_agent);
            _btTree.Update(_agent);
            // The first Update selects the starting node; its id marks the point at which a full
            // pass of the tree has come back to its start.
            _firstNodeId = _btTree.GetCurrentNode(_agent).id;
            _end = false;

            _agent.environment.updated.Bind(EnvUpdate);
            Dispatcher.Dispatch(new SandboxScenarioEvent(SandboxScenarioEvent.START_SCENARIO, btPath));
        }

        void EnvUpdate(Environment env) {
            if (_end) {
                return;
            }

            AbstractBehaviourNode node = _btTree.GetCurrentNode(_agent);
            // With no current node, one Update selects a node again; if that node is the one
            // Launch started on, the run ends.
            if (node == null) {
                _btTree.Update(_agent);
                node = _btTree.GetCurrentNode(_agent);
                if (node.id == _firstNodeId) {
                    _end = true;
                }

            }
            else if (node.state == BehaviourState.RUNNING) {
                _btTree.Update(_agent);
            }
            else if (node.state == BehaviourState.SUCCESFUL) {
                _btTree.Update(_agent);
                if (_btTree.GetCurrentNode(_agent) == null) {
                    _end = true;
                }
            }

            // The coroutine starts only on the update where _end becomes true, because later
            // updates return early at the top while _end stays set.
            if (_end && loop) {
                StartCoroutine("RelaunchBT");
            }
            else if (_end) {
                Dispatcher.Dispatch(new SandboxScenarioEvent(SandboxScenarioEvent.STOP_SCENARIO, btPath));
            }
        }

        IEnumerator RelaunchBT() {
            // After delay seconds the same tree resumes, and _firstNodeId goes back to -1, the
            // value it had before any Launch.
            yield return new WaitForSeconds(delay);
            _end = false;
            _firstNodeId = -1;
        }
    }
}
