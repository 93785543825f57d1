using System.Collections.Generic;
using System.Reflection;
using CyneTor.AI.PostInitController;
using CyneTor.Context;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.View;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using Tests.Screens;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.Battle
{
    /// <summary>The sandbox's user actions through its spawner view.</summary>
    public class SandboxSpawnerTests : ScreenTest
    {
        /// <summary>
        /// Seeding Random with 1 makes every run draw the same numbers.
        /// </summary>
        public SandboxSpawnerTests()
        {
            EngineLoop.Boot();
            Random.InitState(1);
            BattleTest.RegisterPrefabs();
            // the sandbox scene: its environment, the spawner's menus, the UI's event system
            scenes["Sandbox"] = new List<System.Type> { typeof(EnvironmentController), typeof(EventSystem), typeof(StandaloneSoldierSpawnerView) };
            // Terrain reference left null; the environment gets two teams and two jobs, Blue and
            // Soldier first.
            SETUP[typeof(EnvironmentController)] = controller =>
            {
                ((EnvironmentController)controller).teams = new List<Team> { new Team("Blue"), new Team("Red") };
                ((EnvironmentController)controller).jobs = new List<Job> { new Job("Soldier"), new Job("Deployed") };
                ((EnvironmentController)controller).terrainReference = null;
            };
            // Components created beside each of these types when the scene is built.
            BESIDE[typeof(StandaloneTargetPositionMarkerBehaviour)] = new[] { typeof(MeshFilter), typeof(MeshCollider) };
            // the scenario launcher, its scenario and its soldier; the spawner's menu toggles
            BESIDE[typeof(StandaloneSoldierSpawnerView)] = new[] { typeof(ToggleGroup) };
            scenes["Sandbox"].Add(typeof(SandboxScenarioLauncherView));
            SETUP[typeof(SandboxScenarioLauncherView)] = view =>
            {
                // the scenario runs on the launcher's own soldier: no other agent in its field
                var launcher = (SandboxScenarioLauncherView)view;
                launcher.btPath = "BT/Scenario/Move";
                Object.DestroyImmediate(launcher.agentController.gameObject);
            };
            // The spawner's lookup of this prefab path gets the ranger prefab instead.
            Resources.Register("Prefabs/Agents/Soldiers/SamFisher/SamFisher_Low", Resources.Load<GameObject>("Soldiers/Ranger"));
        }

        /// <summary>The spawn marker dragged to the position, then the team's button of the soldier's spawn button; the soldier once set up.</summary>
        private static StandaloneSoldierAgentCreationController Spawn(StandaloneSoldierSpawnerView spawner, uint soldierId, string teamButton, Vector3 position)
        {
            // The marker must be moved before the tap; the spawn happens at its position.
            Field<StandaloneTargetPositionMarkerBehaviour>(spawner, "_spawnMarker").transform.position = position;
            foreach (StandaloneSoldierSpawnButtonMonobehaviour button in Field<GameObject>(spawner, "_spawnSoldierGroup").GetComponentsInChildren<StandaloneSoldierSpawnButtonMonobehaviour>())
            {
                // Every button whose config has this id is tapped, so duplicate ids spawn more
                // than one soldier.
                if (button.soldierConfig.id == soldierId) Tap(Field<Button>(button, teamButton));
            }
            // The last soldier found is taken as the new one; with no soldier at all the index is
            // -1 and this throws.
            StandaloneSoldierAgentCreationController[] soldiers = Object.FindObjectsOfType<StandaloneSoldierAgentCreationController>();
            return soldiers[soldiers.Length - 1];
        }

        /// <summary>
        /// A click sent straight to the control's handler, then two frames so its effects have
        /// landed before the caller checks.
        /// </summary>
        private static void Tap(Selectable control)
        {
            ((IPointerClickHandler)control).OnPointerClick(new PointerEventData());
            EngineLoop.RunFrames(2);
        }

        /// <summary>A message of the engine to a component (a tap on its collider).</summary>
        private static void Message(Component target, string message, params object[] args)
        {
            // Public or non-public instance method, looked up by name: a missing name gives null
            // and a NullReferenceException, overloads an AmbiguousMatchException.
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
            EngineLoop.Step();
        }

        [Fact]
        public void ASoldierSpawnedPerTeamIsKilledResurrectedHealedGivenATargetAndLaunchesItsAbilityFromItsMenu()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Sandbox");
            EngineLoop.Step();
            StartProxy<StandaloneContextProxy>();
            BattleTest.AddAudioSources();
            // Ten frames so the proxy and the views finish setting up before they are read.
            EngineLoop.RunFrames(10);
            StandaloneSoldierSpawnerView spawner = View<StandaloneSoldierSpawnerView>();
            // the launcher's soldier runs its scenario, the spawner locked until it ends
            SandboxScenarioLauncherView launcher = View<SandboxScenarioLauncherView>();
            Agent source = Field<Agent>(launcher, "_agent");
            Assert.Equal(TeamHelper.BLUE, source.team.name);
            Toggle locked = Field<Toggle>(spawner, "_lockScenarioToggle");
            launcher.Launch();
            // Both flags are set as soon as Launch returns, before any frame runs.
            Assert.True(Model<SandboxModel>().scenarioRunning && locked.isOn);
            RunUntil(() => !Model<SandboxModel>().scenarioRunning);
            Assert.False(locked.isOn);
            // The Move scenario ends with its soldier within 0.5 of (0, 0, 2).
            Assert.True(Vector3.Distance(new Vector3(0, 0, 2), source.actor.position) < 0.5f);
            // a ranger for Blue where the spawn marker stands, the marker dragged away, a grunt for Red
            var marker = Field<StandaloneTargetPositionMarkerBehaviour>(spawner, "_spawnMarker");
            StandaloneSoldierAgentCreationController ranger = Spawn(spawner, 101, "_blueButton", new Vector3(-8, 0, 0));
            StandaloneSoldierAgentCreationController grunt = Spawn(spawner, 201, "_redButton", new Vector3(8, 0, 0));
            Assert.Equal((TeamHelper.BLUE, TeamHelper.RED), (ranger.agent.team.name, grunt.agent.team.name));
            // the ranger tapped: its menu
            Message(ranger, "OnMouseUpAsButton");
            Assert.True(Field<GameObject>(spawner, "_soldierMenuRoot").activeSelf);
            Assert.Equal(("Alex", "775/775"), (Field<Text>(spawner, "_soldierNameText").text, Field<Text>(spawner, "_soldierHealthValueText").text));
            // killed from the menu, then resurrected with its full health
            Button resurrect = Field<Button>(spawner, "_resurectButton");
            // Resurrect is only enabled while the soldier is dead.
            Assert.False(resurrect.interactable);
            Tap(Field<Button>(spawner, "_killButton"));
            RunUntil(() => !ranger.healthModule.isAlive);
            Assert.True(resurrect.interactable);
            Tap(resurrect);
            Assert.True(ranger.healthModule.isAlive);
            Assert.False(ranger.archetypeModule.HasTag(TagHelper.KILLED));
            Assert.False(resurrect.interactable);
            // the health slider dragged to 300; an immortal soldier survives its kill at full health
            Slider health = Field<Slider>(spawner, "_soldierHealthSlider");
            // The slider takes the new value as a drag; the health text shows it over the 775
            // maximum.
            health.OnPointerDown(new PointerEventData());
            health.value = 300;
            Assert.Equal((300f, "300/775"), (ranger.healthModule.health, Field<Text>(spawner, "_soldierHealthValueText").text));
            Tap(Field<Toggle>(spawner, "_immortalToggle"));
            Tap(Field<Button>(spawner, "_killButton"));
            Assert.True(ranger.healthModule.isAlive);
            Assert.Equal(775f, ranger.healthModule.health);

            // the marker dragged onto the grunt holds it in its zone: the ranger's target
            Message(marker, "OnTriggerEnter", grunt.GetComponent<BoxCollider>());
            Tap(Field<Button>(spawner, "_setTargetButton"));
            Assert.Same(grunt.agent, ranger.targetModule.targetAgent);
            Assert.Equal("Fire on " + grunt.name, Field<Text>(spawner, "_firingTargetText").text);
            // its active ability launched, the button back once it ends
            var abilities = new List<string>();
            ranger.abilityModule.abilityStarted.Bind((module, config) => abilities.Add(config.btName));
            Button active = Field<Button>(spawner, "_launchActiveToggle");
            Tap(active);
            Assert.False(active.interactable);
            // The button stays disabled for as long as the ability runs.
            RunUntil(() => active.interactable);
            Assert.Equal(new List<string> { ranger.soldierConfig.abilityConfigs[0].btName }, abilities);
            // its firing toggled on, then off: it stops shooting
            int shots = 0;
            ranger.weaponModule.shot.Bind(w => shots++);
            Toggle firing = Field<Toggle>(spawner, "_firingToggle");
            Tap(firing);
            RunUntil(() => shots > 0);
            // The count is reset after the second tap, so shots fired before the toggle took
            // effect are not counted; 120 frames without a shot then shows firing is off.
            Tap(firing);
            shots = 0;
            EngineLoop.RunFrames(120);
            Assert.Equal(0, shots);
        }
    }
}
