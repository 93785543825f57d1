using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Service;
using CyneTor.Type.FX;
using CyneTor.UnityComponent.FX;
using DeviceParams;
using Fentanor.AI.Controller;
using Fentanor.AI.Core.Msa;
using UnityEngine;
using Xunit;

namespace Tests.Services
{
    /// <summary>J13: the presentation services of the started game.</summary>
    public class PresentationTests : ServiceTest
    {
        /// <summary>The explosion prefab that the default FX library names, as the inspector builds it: its particle systems.</summary>
        private static void RegisterExplosionPrefab()
        {
            var prefab = new GameObject("GrenadeExplosion");
            prefab.SetActive(false);
            StandardExplosionFxBehaviour explosion = prefab.AddComponent<StandardExplosionFxBehaviour>();
            foreach (string system in new[] { "_shockWaveSystem", "_smallFlameSystem", "_sphereSystem", "_blastSystem", "_smokeSystem", "_fragmentSystem", "_craterSystem", "_bigFlameSystem" })
            {
                var go = new GameObject(system);
                go.transform.SetParent(prefab.transform);
                typeof(StandardExplosionFxBehaviour).GetField(system, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(explosion, go.AddComponent<ParticleSystem>());
            }
            Resources.Register("prefabs_assets/Fx/GrenadeExplosion", prefab);
        }

        [Fact]
        public void TheFxLibraryFromTheDataFolderFillsAPoolPerFxTypeWhoseEffectsAreReused()
        {
            RegisterExplosionPrefab();
            StartGame();
            var go = new GameObject("Environment");
            go.SetActive(false);
            go.AddComponent<EnvironmentController>().teams = new List<Team> { new Team("Blue"), new Team("Red") };
            go.SetActive(true);
            var agentGo = new GameObject("Soldier");
            agentGo.SetActive(false);
            var controller = agentGo.AddComponent<AgentController>();
            controller.modules = AgentController.ModulesEnum.Body;
            agentGo.SetActive(true);
            EngineLoop.Step();
            Agent agent = controller.agent;

            var effects = new InGameFxCollection(Service<SF_FxService>(), agent.environment);
            AbstractInGameFxBehaviour explosion = effects.AddFxBehaviour(FxEnum.GRENADE_EXPLOSION, agent, agent);
            Assert.IsType<StandardExplosionFxBehaviour>(explosion);
            Assert.True(explosion.gameObject.activeSelf);
            Assert.Null(effects.AddFxBehaviour(FxEnum.GRENADE_AREA, agent, agent));
            Assert.Null(effects.AddFxBehaviour(FxEnum.SMALL_EXPLOSION, agent, agent));

            effects.RemoveFxBehaviour(FxEnum.GRENADE_EXPLOSION);
            Assert.False(explosion.gameObject.activeSelf);
            Assert.Same(explosion, effects.AddFxBehaviour(FxEnum.GRENADE_EXPLOSION, agent, agent));
        }
    }
}
