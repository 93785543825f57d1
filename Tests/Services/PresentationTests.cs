using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.View;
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

        [Fact]
        public void MusicIsMixedInAtTheStoredVolumeAndFollowsTheVolumeSetting()
        {
            PlayerPrefs.SetFloat("TCSF_MusicVolume", 0.5f);
            StartGame();
            Assert.Equal(0.5f, Model<SfxModel>().musicVolume);
            var go = new GameObject("Music");
            go.SetActive(false);
            new GameObject("Source1", typeof(AudioSource)).transform.SetParent(go.transform);
            new GameObject("Source2", typeof(AudioSource)).transform.SetParent(go.transform);
            go.AddComponent<MixerAudioSourceView>().soundKey = (uint)AudioSourceKeyEnum.MUSIC;
            go.SetActive(true);
            EngineLoop.RunFrames(3);
            MusicService music = Service<MusicService>();
            Assert.True(music.IsAudioSourceRegistred(AudioSourceKeyEnum.MUSIC));

            var clip = new AudioClip();
            music.PlayLongSound(clip);
            AudioSource source = go.GetComponentsInChildren<AudioSource>()[0];
            Assert.Same(clip, source.clip);
            EngineLoop.RunFrames(150);
            Assert.Equal(0.3f * 0.5f, source.volume, 3);

            Dispatch(new UpdateAudioVolumeEvent(UpdateAudioVolumeEvent.UPDATE_MUSIC, 1f));
            Dispatch(new UpdateAudioVolumeEvent(UpdateAudioVolumeEvent.UPDATE_SFX, 0.25f));
            Assert.Equal(0.3f, source.volume, 3);
            Assert.Equal((1f, 0.25f), (PlayerPrefs.GetFloat("TCSF_MusicVolume"), PlayerPrefs.GetFloat("TCSF_SfxVolume")));
            Assert.Equal(0.25f, Model<SfxModel>().sfxVolume);
            PlayerPrefs.DeleteKey("TCSF_MusicVolume");
            PlayerPrefs.DeleteKey("TCSF_SfxVolume");
        }
    }
}
