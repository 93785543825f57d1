using System.Collections.Generic;
using System.Reflection;
using CyneTor.AI.PostInitController;
using CyneTor.AiScripts.PostInitController;
using CyneTor.Context;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.FX;
using CyneTor.UnityComponent.FX;
using CyneTor.View;
using CyneTor.UnityComponent;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Tests.Framework;
using UnityEngine;
using Environment = Fentanor.AI.Core.Msa.Environment;

namespace Tests.Battle
{
    /// <summary>
    /// Base of the battle tests: the AI libraries booted, the sandbox context started, an environment with
    /// the Blue and Red teams, and the prefabs that Unity would serialize (soldiers, weapon, markers) built in
    /// code as the inspector fills them and registered under the paths the configs name.
    /// </summary>
    public abstract class BattleTest : ContextTest
    {
        protected BattleTest()
        {
            EngineLoop.Boot();
            // All timings in seconds convert to frames through this 1/60 s frame.
            EngineLoop.frameDuration = 1f / 60f;
            // the same draws in every run, whatever ran before
            Random.InitState(1);
            RegisterPrefabs();
        }

        protected static T Model<T>() where T : Valmetec.Model.IModel
        {
            return current.models.GetModel<T>();
        }

        protected static void RunSeconds(float seconds)
        {
            // Rounding up runs at least the asked time; for example 3 s gives about 180 frames.
            EngineLoop.RunFrames(Mathf.CeilToInt(seconds / EngineLoop.frameDuration));
        }

        /// <summary>The environment of the scene: Blue and Red, soldiers and deployables.</summary>
        protected static Environment CreateEnvironment()
        {
            var go = new GameObject("Environment");
            // The object stays inactive while teams and jobs are set, so the controller wakes with
            // them in place.
            go.SetActive(false);
            var controller = go.AddComponent<EnvironmentController>();
            controller.frequency = 30;
            controller.teams = new List<Team> { new Team("Blue"), new Team("Red") };
            controller.jobs = new List<Job> { new Job("Soldier"), new Job("Deployed") };
            go.SetActive(true);
            return controller.environment;
        }

        /// <summary>Starts the sandbox context and runs it until its configs are loaded.</summary>
        protected static void StartSandbox()
        {
            StartSandbox<StandaloneContextProxy>();
        }

        protected static void StartSandbox<T>() where T : Component
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Sandbox");
            // One step lets the scene load before the proxy starts in it.
            EngineLoop.Step();
            StartProxy<T>();
            AddAudioSources();
            // These frames let the context load its configs.
            EngineLoop.RunFrames(5);
            // As StandaloneSoldierSpawnerView.Initialize does.
            Model<SfxModel>().InitPref(1f, 1f);
            EngineLoop.RunFrames(2);
        }

        /// <summary>The battle scene's audio sources: the death cries (3) and the weapon families' shots.</summary>
        internal static void AddAudioSources()
        {
            foreach (uint soundKey in new uint[] { 3, 3218560014, 3749973106 })
            {
                var audio = new GameObject("AudioSource" + soundKey);
                audio.SetActive(false);
                audio.AddComponent<AudioSource>();
                var view = audio.AddComponent<MultipleAudioSourceView>();
                view.soundKey = soundKey;
                view.clipKeys = new List<AudioClipKeyEnum> { AudioClipKeyEnum.MAN_DEATH, AudioClipKeyEnum.FEM_DEATH };
                // There are two clips per source, one for each of the clip keys above, in the same
                // order.
                view.clips = new List<AudioClip> { new AudioClip(), new AudioClip() };
                audio.SetActive(true);
            }
        }

        /// <summary>Spawns a soldier of the configs as the sandbox does and returns its agent once assembled.</summary>
        protected static Agent Spawn(uint soldierId, string team, Vector3 position)
        {
            SoldiersModel soldiers = Model<SoldiersModel>();
            GameObject soldier = InstantiateSandboxSoldierHelper.Spawn(soldiers.soldierConfigs[soldierId], team, position, soldiers.weaponFxConfigs);
            // One step lets the agent assemble before it is read from its controller.
            EngineLoop.Step();
            return soldier.GetComponent<AgentController>().agent;
        }

        private static GameObject Prefab(string path, System.Action<GameObject> build)
        {
            // The object is named after the last part of its path; "Prefabs/SoldierMarker" gives
            // "SoldierMarker".
            var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
            build(go);
            // Registering under both paths lets either loader find the same object.
            Resources.Register(path, go);
            // the game loads them from its prefabs bundle
            Resources.Register("prefabs_assets/" + path, go);
            return go;
        }

        internal static void RegisterPrefabs()
        {
            // The marker is kept so that each soldier's gfx config can point at it.
            GameObject marker = Prefab("Prefabs/SoldierMarker", go =>
            {
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                go.AddComponent<SoldierMarkerMonoBehaviour>();
            });
            Prefab("Prefabs/StandaloneSelectedSoldierMarker", go => go.AddComponent<BoxCollider>());
            Prefab("Fx/Bullet", go =>
            {
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                go.AddComponent<BulletBehaviour>();
            });
            Prefab("Fx/MuzzleFlash", go => go.AddComponent<Animator>());
            Prefab("Weapons/Rifle", go =>
            {
                new GameObject("BulletRoot").transform.SetParent(go.transform, false);
                go.AddComponent<SmartObjectController>().layer = "Weapon";
            });
            // The supervisors, referees of the battle scene's jobs: the cover finder, the deployer that wakes the soldiers when
            // the battle runs, and the player's order supervisor, in the Blue team.
            Prefab("Supervisors/CoverFinder", go =>
            {
                var agent = go.AddComponent<AgentController>();
                agent.agentKey = "CoverFinder";
                agent.jobIndex = 3;
                go.AddComponent<OptimalCoverFinderPostAgentCreationController>();
            });
            Prefab("Supervisors/Deployer", go =>
            {
                var agent = go.AddComponent<AgentController>();
                agent.agentKey = "Deployer";
                agent.jobIndex = 3;
                agent.modules = AgentController.ModulesEnum.Blackboard | AgentController.ModulesEnum.Archetype;
                agent.tagCard.archetype = "Archetype/Supervisor/DeployerArchetype";
            });
            Prefab("Supervisors/OrderSupervisor", go =>
            {
                var agent = go.AddComponent<AgentController>();
                agent.agentKey = "OrderSupervisor";
                agent.jobIndex = 3;
                agent.teamIndex = 1;
                agent.modules = AgentController.ModulesEnum.Blackboard | AgentController.ModulesEnum.Archetype;
                agent.tagCard.archetype = "Archetype/Supervisor/OrderSupervisorArchetype";
                go.AddComponent<OrderSupervisorPostAgentCreationController>();
            });
            // the FX library's prefabs, each with the fx behaviour of its name
            foreach (string fx in new HashSet<string>(Resources.Load<FxLibrary>("gamedata_assets/FX/DefaultFxLibrary").prefabKeys))
            {
                // The behaviour type is found by name; key "X" maps to
                // CyneTor.UnityComponent.FX.XFxBehaviour.
                Component prefab = Tests.Screens.ScreenTest.RegisterPrefab(typeof(AbstractFxBehaviour).Assembly.GetType("CyneTor.UnityComponent.FX." + fx + "FxBehaviour"), "prefabs_assets/Fx/" + fx);
                // the renderers that the engine gives meshes and particle systems
                foreach (MeshFilter mesh in prefab.GetComponentsInChildren<MeshFilter>(true)) mesh.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                foreach (ParticleSystem particles in prefab.GetComponentsInChildren<ParticleSystem>(true)) particles.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = new Material((Shader)null);
            }
            // the arenas' cover art, and a cover of the template scenes
            Prefab("Covers/Low", go => go.AddComponent<MeshRenderer>());
            Prefab("Covers/High", go => go.AddComponent<MeshRenderer>());
            Prefab("Covers/Cover", go =>
            {
                var smartObject = go.AddComponent<SmartObjectController>();
                smartObject.layer = "Cover";
                smartObject.includeInEnvironment = true;
                var cover = go.AddComponent<CoverPostSmartObjectCreationController>();
                cover.coverStatConfig = new CoverStatConfig();
                // a clip per morphology (ManStd, FemStd) and weapon family, as the inspector lists them
                foreach (MorphoWeaponKeyToAnimationClip clips in new[] { cover.sprintEndClips = new MorphoWeaponKeyToAnimationClip(), cover.sprintEndBackClips = new MorphoWeaponKeyToAnimationClip() })
                {
                    var list = new List<AnimationClip>();
                    // There are 12 clips per list, one per morphology and weapon family, each
                    // named with its index.
                    for (int i = 0; i < 12; i++) list.Add(new AnimationClip { name = "Cover_Sprint_End" + i });
                    // _clips is private, so the lists are set through reflection.
                    typeof(MorphoWeaponKeyToAnimationClip).GetField("_clips", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clips, list);
                }
            });
            foreach (string soldier in new[] { "Ranger", "Medic", "Grunt" })
            {
                Prefab("Soldiers/" + soldier, go =>
                {
                    // the shadow, the first child of its first child
                    var body = new GameObject("Body");
                    body.transform.SetParent(go.transform, false);
                    new GameObject("Shadow").transform.SetParent(body.transform, false);
                    var hand = new GameObject("Hand_R");
                    hand.transform.SetParent(go.transform, false);
                    var overrider = new GameObject("AnimationOverrider").AddComponent<SmartObjectController>();
                    overrider.transform.SetParent(go.transform, false);
                    go.AddComponent<Animator>();
                    var agent = go.AddComponent<AgentController>();
                    agent.modules = AgentController.ModulesEnum.Body | AgentController.ModulesEnum.Locomotion | AgentController.ModulesEnum.Navigation
                        | AgentController.ModulesEnum.Animation | AgentController.ModulesEnum.Blackboard | AgentController.ModulesEnum.SmartObject;
                    agent.jobIndex = 1;
                    // Label and anchor are added at the same index, pairing "Hand_R" with the
                    // hand.
                    agent.interactor.anchorLabels.Add("Hand_R");
                    agent.interactor.anchors.Add(hand.transform);
                    agent.animations.animatorWrappers.Add(new AnimatorWrapper { animator = go.GetComponent<Animator>() });
                    var soldierController = go.AddComponent<SoldierPostAgentCreationController>();
                    soldierController.threatConfig = new ThreatConfig();
                    soldierController.animationOverrider = overrider;
                    soldierController.deathAnimationClips.Add(new AnimationClip { name = "Soldier_Death" });
                    soldierController.deadAnimationClips.Add(new AnimationClip { name = "Soldier_Dead" });
                    var feedback = go.AddComponent<SoldierFeedbackAgentCreationController>();
                    feedback.gfxConfig = new GfxConfig();
                    feedback.gfxConfig.SoldierMarkerPrefab = marker;
                    feedback.inputConfig = new InputConfig();
                });
            }
        }
    }
}
