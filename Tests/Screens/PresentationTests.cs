using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.View;
using UnityEngine;
using Valmetec.Model;
using ValmetecHistory.Event;
using Xunit;

namespace Tests.Screens
{
    /// <summary>The presentation shared by the screens: music and sounds, loading, tooltips, backgrounds, lighting, materials, badges (J16).</summary>
    public class PresentationTests : ScreenTest
    {
        public PresentationTests()
        {
            scenes[SceneHelper.HUB_SCENE_NAME] = new List<System.Type> { typeof(HUBView) };
            // the loading screen's tap to start shows once the first load is done
            SETUP[typeof(LoadingAppView)] = loading => Field<CustomText>(loading, "_tapToStartText").gameObject.SetActive(false);
        }

        /// <summary>A scene object with the component, its children holding the parts given, its values set before it wakes.</summary>
        private static T Add<T>(System.Action<T> set, params System.Type[] children) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            foreach (System.Type child in children) new GameObject(child.Name, child).transform.SetParent(go.transform);
            T component = go.AddComponent<T>();
            set(component);
            go.SetActive(true);
            return component;
        }

        [Fact]
        public void EachStateHasItsMusicAndButtonsTheirClickSound()
        {
            StartToHub();
            AudioClip hubMusic = new AudioClip(), collectionMusic = new AudioClip(), click = new AudioClip();
            MixerAudioSourceView music = Add<MixerAudioSourceView>(view => view.soundKey = (uint)AudioSourceKeyEnum.MUSIC, typeof(AudioSource), typeof(AudioSource));
            MultipleAudioSourceView effects = Add<MultipleAudioSourceView>(view =>
            {
                view.soundKey = (uint)AudioSourceKeyEnum.EFFECTS;
                view.clipKeys = new List<AudioClipKeyEnum> { AudioClipKeyEnum.BUTTON_CLICK_SUCCESS, AudioClipKeyEnum.BUTTON_CLICK_FAILED };
                view.clips = new List<AudioClip> { click, new AudioClip() };
            }, typeof(AudioSource));
            Add<ApplicationAudioClipView>(view =>
            {
                view.applicationStateEnums = new List<ApplicationStateEnum> { ApplicationStateEnum.HUB, ApplicationStateEnum.SOLDIER_COLLECTION };
                view.audioClips = new List<AudioClip> { hubMusic, collectionMusic };
            });
            EngineLoop.RunFrames(2);
            AudioSource[] sources = music.GetComponentsInChildren<AudioSource>();
            Assert.Same(hubMusic, sources[0].clip);

            // the soldiers button sounds its click, the collection brings its own music
            SF_StandardIconButton soldiers = Field<SF_StandardIconButton>(View<HUBView>(), "_soldierButton");
            soldiers.gameObject.AddComponent<AbstractStateButtonAudioClipView>();
            EngineLoop.RunFrames(2);
            Click(soldiers);
            Assert.Same(click, effects.GetComponentInChildren<AudioSource>().clip);
            Assert.True(effects.GetComponentInChildren<AudioSource>().isPlaying);
            Assert.Same(collectionMusic, sources[1].clip);
            // mixed in over two seconds while the HUB's music fades out
            EngineLoop.RunFrames(120);
            Assert.Equal(0.3f, sources[1].volume, 3);
            Assert.Equal(0f, sources[0].volume, 3);
        }
    

        [Fact]
        public void TheLoadingScreenShowsTheLoadsProgressWaitsForATapToStartThenFadesOnTheHub()
        {
            // the loading screen is in the first scene, beside the game's context
            scenes[SceneHelper.HUB_CONTEXT] = new List<System.Type> { typeof(LoadingAppView) };
            BuildScene(SceneHelper.HUB_CONTEXT);
            StartGame();
            LoadingAppView loading = View<LoadingAppView>();
            GameObject root = Field<GameObject>(loading, "_root");
            CustomText tapToStart = Field<CustomText>(loading, "_tapToStartText");
            // the asset bundles screen loaded, the player taps to enter it
            RunUntil(() => tapToStart.gameObject.activeSelf);
            Assert.Equal(((int)ApplicationStateEnum.NETWORK_CONNECTION, "100%"), (state, Field<CustomText>(loading, "_progressText").text));
            Assert.True(root.activeSelf);
            Click(Field<SF_BasicButton>(loading, "_tapToStart"));
            Assert.False(root.activeSelf);
            // the HUB's load, shown for half a second at least, then faded out
            RunUntil(() => state == (int)ApplicationStateEnum.HUB);
            EngineLoop.RunFrames(2);
            Assert.True(root.activeSelf);
            Assert.Null(Object.FindObjectOfType<HUBView>());
            RunUntil(() => !root.activeSelf);
            Assert.Equal(1f, Field<UnityEngine.UI.Image>(loading, "_loadImage").fillAmount);
            Assert.NotNull(View<HUBView>());
        }
    }
}
