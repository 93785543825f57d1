/*
 * Checks the presentation the screens share: state music and click sounds, the loading screen, the
 * gear tooltip, the blurred HUB background, per-scene light probes, bevel materials shared by
 * height, and the HUB's upgrade badge. Where a test needs a component the scenes do not carry, Add
 * builds it on a new object with child parts. Add sets its fields while inactive, then activates
 * it. Some tests extend the scene lists first. The loading test builds the first scene and starts
 * the game itself at ten frames a second.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.Type.Enum;
using CyneTor.View;
using CyneTor.Widget;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Valmetec.Model;
using ValmetecHistory.Event;
using Xunit;

namespace Tests.Screens
{
    /// <summary>The presentation shared by the screens: music and sounds, loading, tooltips, backgrounds, lighting, materials, badges.</summary>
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
            // The object starts inactive, so Unity holds the component's Awake and OnEnable until
            // SetActive(true), after set has filled its fields; each child type becomes its own
            // child object in the order given, which callers read back by index.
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
            // The two AudioSource children let the music view cross between states: sources[0]
            // holds the HUB music and sources[1] takes the next state's clip.
            MixerAudioSourceView music = Add<MixerAudioSourceView>(view => view.soundKey = (uint)AudioSourceKeyEnum.MUSIC, typeof(AudioSource), typeof(AudioSource));
            MultipleAudioSourceView effects = Add<MultipleAudioSourceView>(view =>
            {
                view.soundKey = (uint)AudioSourceKeyEnum.EFFECTS;
                // clipKeys and clips pair by index, so the success key maps to click and the
                // failed key to the spare clip.
                view.clipKeys = new List<AudioClipKeyEnum> { AudioClipKeyEnum.BUTTON_CLICK_SUCCESS, AudioClipKeyEnum.BUTTON_CLICK_FAILED };
                view.clips = new List<AudioClip> { click, new AudioClip() };
            }, typeof(AudioSource));
            Add<ApplicationAudioClipView>(view =>
            {
                view.applicationStateEnums = new List<ApplicationStateEnum> { ApplicationStateEnum.HUB, ApplicationStateEnum.SOLDIER_COLLECTION };
                view.audioClips = new List<AudioClip> { hubMusic, collectionMusic };
            });
            // Frames run so the music view picks up the HUB's clip before it is read.
            EngineLoop.RunFrames(2);
            AudioSource[] sources = music.GetComponentsInChildren<AudioSource>();
            Assert.Same(hubMusic, sources[0].clip);

            // the soldiers button sounds its click, the collection brings its own music
            SF_StandardIconButton soldiers = Field<SF_StandardIconButton>(View<HUBView>(), "_soldierButton");
            // The click sound comes from this component added to the soldiers button, given two
            // frames to start before the click.
            soldiers.gameObject.AddComponent<AbstractStateButtonAudioClipView>();
            EngineLoop.RunFrames(2);
            Click(soldiers);
            Assert.Same(click, effects.GetComponentInChildren<AudioSource>().clip);
            Assert.True(effects.GetComponentInChildren<AudioSource>().isPlaying);
            Assert.Same(collectionMusic, sources[1].clip);
            // mixed in over two seconds while the HUB's music fades out
            EngineLoop.RunFrames(120);
            // The third argument is a precision of 3 decimal places, so small float drift in the
            // fade still passes.
            Assert.Equal(0.3f, sources[1].volume, 3);
            Assert.Equal(0f, sources[0].volume, 3);
        }
    

        [Fact]
        public void TheLoadingScreenShowsTheLoadsProgressWaitsForATapToStartThenFadesOnTheHub()
        {
            // the loading screen is in the first scene, beside the game's context
            scenes[SceneHelper.HUB_CONTEXT] = new List<System.Type> { typeof(LoadingAppView) };
            // The scene is built before StartGame, so the loading view exists from the game's
            // first frame.
            BuildScene(SceneHelper.HUB_CONTEXT);
            // ten frames a second: the first load's half second passes before the start-up's configs are all loaded
            EngineLoop.frameDuration = 0.1f;
            StartGame();
            LoadingAppView loading = View<LoadingAppView>();
            GameObject root = Field<GameObject>(loading, "_root");
            CustomText tapToStart = Field<CustomText>(loading, "_tapToStartText");
            // the asset bundles screen loaded, the player taps to enter it
            RunUntil(() => tapToStart.gameObject.activeSelf);
            // At the tap prompt, the state and the progress text are compared as one tuple:
            // NETWORK_CONNECTION and 100%.
            Assert.Equal(((int)ApplicationStateEnum.NETWORK_CONNECTION, "100%"), (state, Field<CustomText>(loading, "_progressText").text));
            Assert.True(root.activeSelf);
            // The tap goes straight to the button's pointer handler with an empty event, and the
            // root hides at once.
            Field<SF_BasicButton>(loading, "_tapToStart").OnPointerClick(new PointerEventData());
            Assert.False(root.activeSelf);
            // the HUB's load, shown for half a second at least, then faded out
            RunUntil(() => state == (int)ApplicationStateEnum.HUB);
            EngineLoop.RunFrames(2);
            // Two frames into the HUB state, the loading screen is back over it and no HUBView is
            // found yet.
            Assert.True(root.activeSelf);
            Assert.Null(Object.FindObjectOfType<HUBView>());
            RunUntil(() => !root.activeSelf);
            // By the time the screen has faded, the load image is full.
            Assert.Equal(1f, Field<UnityEngine.UI.Image>(loading, "_loadImage").fillAmount);
            Assert.NotNull(View<HUBView>());
        }
    

        [Fact]
        public void HoldingAnEquippedGearShowsItsTooltipUntilReleased()
        {
            scenes[SceneHelper.SOLDIER_SHEET_SCREEN_SCENE_NAME] = new List<System.Type> { typeof(SoldierSheetView) };
            // The tooltip widget is registered as a prefab under its resource path before the game
            // starts.
            RegisterPrefab<InfoToolTipWidget>("Prefabs/UI/InfoToolTipPrefab");
            StartToHub();
            Dispatch(new SoldierEvent(SoldierEvent.SELECT_SOLDIER, 101));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_SHEET));
            Dispatch(new SoldierModEvent(SoldierEvent.EQUIP_SOLDIER, 101, 0));
            GearButton[] gears = Field<GearButton[]>(View<SoldierSheetView>(), "_gearButtons");
            // Soldier 101 equips slot 0; frames run until the first gear button reaches state 4.
            RunUntil(() => gears[0].currentStateId == 4);
            // held for the hold duration inside the screen: the helmet's name, description and stock
            gears[0].transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
            var pointer = new PointerEventData();
            gears[0].OnPointerEnter(pointer);
            gears[0].OnPointerDown(pointer);
            // Ten frames cover the hold; the tooltip then shows while the pointer is still down
            // and hides on the pointer up.
            EngineLoop.RunFrames(10);
            InfoToolTipWidget tip = View<InfoToolTipWidget>();
            GameObject tipRoot = Field<GameObject>(tip, "_root");
            Assert.True(tipRoot.activeSelf);
            Assert.Equal(("HELMET", "ADDS DAMAGE ONCE EQUIPPED", "OWNED: 0"), (Field<Text>(tip, "_titleText").text, Field<Text>(tip, "_descriptionText").text, Field<Text>(tip, "_countText").text));
            gears[0].OnPointerUp(pointer);
            Assert.False(tipRoot.activeSelf);
        }
    

        [Fact]
        public void TheHubsCameraCapturesABlurredBackgroundThatTheMenusShow()
        {
            // The blur views join the HUB camera's object, which this test adds to the HUB scene
            // because the constructor's list holds only HUBView.
            BESIDE[typeof(HubCameraView)] = new[] { typeof(Camera), typeof(Animator), typeof(BlurBackgroundView), typeof(BlurHUBBackgroundView) };
            scenes[SceneHelper.HUB_SCENE_NAME].Add(typeof(HubCameraView));
            scenes[SceneHelper.POPUPS_SCENE_NAME].Add(typeof(BlurredBackgroundView));
            StartToHub();
            BackgroundModel backgrounds = Model<BackgroundModel>();
            Texture2D hub = backgrounds.GetBackground(ApplicationStateEnum.HUB);
            Assert.NotNull(hub);
            // The capture is a thirty-second of the screen on each side by integer division: 1920
            // by 1080 gives 60 by 33.
            Assert.Equal((Screen.width / 32, Screen.height / 32), (hub.width, hub.height));
            Image image = Field<Image>(View<BlurredBackgroundView>(), "_image");
            Assert.True(image.enabled);
            Assert.Same(hub, image.sprite.texture);
            // each return to the HUB captures it again
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Back();
            // The round trip yields a new texture, and the blurred image switches to it.
            Assert.NotSame(hub, backgrounds.GetBackground(ApplicationStateEnum.HUB));
            Assert.Same(backgrounds.GetBackground(ApplicationStateEnum.HUB), image.sprite.texture);
        }
    

        [Fact]
        public void EachScreenBringsBackTheLightProbesBakedInItsScene()
        {
            // the probes that each scene's lightmap data brings when it loads
            var probes = new Dictionary<string, LightProbes>
            {
                { SceneHelper.HUB_SCENE_NAME, new LightProbes() }, { SceneHelper.SOLDIER_COLLECTION_SCREEN_SCENE_NAME, new LightProbes() }
            };
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
            {
                // Scenes without an entry leave the probes as they are.
                if (probes.TryGetValue(scene.name, out LightProbes baked)) LightmapSettings.lightProbes = baked;
            };
            StartToHub();
            LightingModel lighting = Model<LightingModel>();
            // The lighting model records, per state, the probes present once that state's scene
            // has loaded.
            Assert.Same(probes[SceneHelper.HUB_SCENE_NAME], lighting.applicationStateToLightProbes[ApplicationStateEnum.HUB]);
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Assert.Same(probes[SceneHelper.SOLDIER_COLLECTION_SCREEN_SCENE_NAME], lighting.applicationStateToLightProbes[ApplicationStateEnum.SOLDIER_COLLECTION]);
            // the HUB button changes the state (not a return, which keeps the probes): the HUB's probes, then the collection's
            Click(Field<SF_StandardIconButton>(View<HeaderView>(), "_hubButton"));
            // The change to the HUB puts back the HUB's probes, and the collection then gets its
            // own again.
            Assert.Same(probes[SceneHelper.HUB_SCENE_NAME], LightmapSettings.lightProbes);
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            Assert.Same(probes[SceneHelper.SOLDIER_COLLECTION_SCREEN_SCENE_NAME], LightmapSettings.lightProbes);
            // The global probes are reset so the tests that follow do not inherit these.
            LightmapSettings.lightProbes = null;
        }
    

        [Fact]
        public void BeveledGraphicsOfOneHeightShareOneBevelMaterial()
        {
            StartToHub();
            Image[] graphics = new Image[3];
            // With heights 40, 60 and 40, the first and third graphics share one material and the
            // 60 gets another.
            float[] heights = { 40f, 60f, 40f };
            for (int i = 0; i < graphics.Length; i++)
            {
                var go = new GameObject("Bevel", typeof(RectTransform), typeof(Image));
                ((RectTransform)go.transform).sizeDelta = new Vector2(100f, heights[i]);
                // The bevel view is added after the Image and its size, so the height is set when
                // it reads it.
                go.AddComponent<BeveledGraphicView>();
                graphics[i] = go.GetComponent<Image>();
            }
            EngineLoop.RunFrames(2);
            Assert.Same(graphics[0].material, graphics[2].material);
            Assert.NotSame(graphics[0].material, graphics[1].material);
            // The material is named after its height, as BevelMaterial_40, and carries that height
            // in the shader's spriteHeight property.
            Assert.Equal(("BevelMaterial_40", 40f), (graphics[0].material.name, graphics[0].material.GetFloat(ShaderModel.spriteHeight)));
            Assert.Equal(60f, graphics[1].material.GetFloat(ShaderModel.spriteHeight));
            // MaterialModel hands back the same material for a height, which is how graphics of
            // one height end up sharing it.
            Assert.Same(graphics[1].material, Model<MaterialModel>().GetMaterial(60f));
        }
    

        [Fact]
        public void TheHubsSoldiersButtonWearsABadgeWhileASoldierCanBeUpgraded()
        {
            StartToHub();
            HUBView hub = View<HUBView>();
            // the ranger's tokens pay its next rank; no objective is completed
            Transform soldiers = Field<SF_StandardIconButton>(hub, "_soldierButton").transform;
            // The badge is expected as the soldiers button's last child.
            GameObject badge = soldiers.GetChild(soldiers.childCount - 1).gameObject;
            Assert.StartsWith("NotifPrefab", badge.name);
            Assert.True(badge.activeSelf);
            // The badge is checked at anchored position (10, 12), and no badge of that name sits
            // under the objective button, since no objective is completed.
            Assert.Equal(new Vector2(10, 12), ((RectTransform)badge.transform).anchoredPosition);
            Assert.Null(Field<SF_StandardButton>(hub, "_objectiveButton").transform.Find(badge.name));
            // the badges are put away with each new state, and the HUB puts its own back
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.SOLDIER_COLLECTION));
            // The same badge object is hidden on the state change and shown again on Back, not
            // rebuilt.
            Assert.False(badge.activeSelf);
            Back();
            Assert.True(badge.activeSelf);
        }
    }
}
