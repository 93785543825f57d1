using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type.Enum;
using CyneTor.View;
using ValmetecHistory.Event;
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
        /// <summary>The parameters that SF_FxService hands to each kind of fx: radius, geometry, critical impact, position.</summary>
        private static object[] FxParameters(FxEnum fx, Vector3 position)
        {
            switch (fx)
            {
                case FxEnum.ORDER_AIR_STRIKE_AREA: case FxEnum.HEAL_STATION: case FxEnum.GRENADE_AREA: case FxEnum.STICKY_BOMB_AREA: return new object[] { 2f };
                case FxEnum.DRONE_STRIKE: return new object[] { position, 5f };
                case FxEnum.SENTRY_AREA: case FxEnum.AIR_SUPPORT_AREA: return new object[] { 2f, 5f, Vector3.zero, Vector2.up, true };
                case FxEnum.AIR_SUPPORT_SHADOW: case FxEnum.AIR_SUPPORT_IMPACT: return new object[] { 5f, Vector3.zero, Vector3.forward };
                case FxEnum.SENTRY_BULLET: return new object[] { 1f, 5f };
                case FxEnum.ORDER_AIR_STRIKE_EXPLOSION: case FxEnum.SMALL_EXPLOSION: case FxEnum.MEDIUM_EXPLOSION: case FxEnum.LARGE_EXPLOSION:
                case FxEnum.EXPLOSIVE_ROUNDS: case FxEnum.GRENADE_STUN: return new object[] { position };
                default: return new object[] { false };
            }
        }

        [Fact]
        public void EachFxOfTheLibraryComesOutOfItsPoolAtItsTargetAndEndsOnItsLifetime()
        {
            Tests.Battle.BattleTest.RegisterFxPrefabs();
            StartGame();
            var go = new GameObject("Environment");
            go.SetActive(false);
            go.AddComponent<EnvironmentController>().teams = new List<Team> { new Team("Blue"), new Team("Red") };
            go.SetActive(true);
            var agentGo = new GameObject("Soldier");
            agentGo.transform.position = new Vector3(3, 0, 4);
            agentGo.SetActive(false);
            var controller = agentGo.AddComponent<AgentController>();
            controller.modules = AgentController.ModulesEnum.Body;
            agentGo.SetActive(true);
            EngineLoop.Step();
            Agent agent = controller.agent;

            // each fx played as the fx modules play it, for 0.6 s, on the agent or at the position that its node gives
            var effects = new InGameFxCollection(Service<SF_FxService>(), agent.environment);
            var played = new Dictionary<FxEnum, AbstractInGameFxBehaviour>();
            var ended = new Dictionary<FxEnum, float>();
            var position = new Vector3(-2, 0, 1);
            foreach (int type in Resources.Load<FxLibrary>("gamedata_assets/FX/DefaultFxLibrary").fxTypes)
            {
                AbstractInGameFxBehaviour fx = effects.AddFxBehaviour((FxEnum)type, agent, agent, 0.6f, FxParameters((FxEnum)type, position));
                Assert.True(fx != null && fx.gameObject.activeSelf, (FxEnum)type + " not played");
                fx.stopped.Bind(stopped => ended[stopped] = Time.time);
                played[(FxEnum)type] = fx;
            }
            float start = Time.time;
            EngineLoop.Step();
            foreach (KeyValuePair<FxEnum, AbstractInGameFxBehaviour> fx in played)
            {
                Vector3 target = FxParameters(fx.Key, position) is object[] parameters && parameters.Length == 1 && parameters[0] is Vector3 ? position : agent.actor.position;
                Assert.True(Vector3.Distance(target, fx.Value.transform.position) <= 1f, fx.Key + " at " + fx.Value.transform.position);
            }
            RunUntil(() => ended.Count == played.Count);
            foreach (KeyValuePair<FxEnum, AbstractInGameFxBehaviour> fx in played)
            {
                // the drone strike lasts as its particles, the air support's impact its crater's duration more
                float lifetime = fx.Key == FxEnum.DRONE_STRIKE || fx.Key == FxEnum.AIR_SUPPORT_IMPACT ? fx.Value.lifetime : 0.6f;
                Assert.True(Mathf.Abs(ended[fx.Key] - start - lifetime) < 0.1f, fx.Key + " ended after " + (ended[fx.Key] - start) + " s");
            }

            // a played fx goes back to its pool and comes out of it again
            effects.RemoveFxBehaviour(FxEnum.GRENADE_EXPLOSION);
            Assert.False(played[FxEnum.GRENADE_EXPLOSION].gameObject.activeSelf);
            Assert.Same(played[FxEnum.GRENADE_EXPLOSION], effects.AddFxBehaviour(FxEnum.GRENADE_EXPLOSION, agent, agent));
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

        [Fact]
        public void TheScreensWithRenderSettingsApplyThemWhenEntered()
        {
            StartGame();
            Assert.False(UnityEngine.RenderSettings.fog);
            Assert.Equal(new Color(0x8c / 255f, 0x8c / 255f, 0x99 / 255f), UnityEngine.RenderSettings.ambientLight);
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_SHEET));
            EngineLoop.RunFrames(2);
            Assert.True(UnityEngine.RenderSettings.fog);
            Assert.Equal((10f, 40f), (UnityEngine.RenderSettings.fogStartDistance, UnityEngine.RenderSettings.fogEndDistance));
            Assert.Equal(new Color(0xa0 / 255f, 0xa0 / 255f, 0xa0 / 255f), UnityEngine.RenderSettings.ambientLight);
        }
    }
}
