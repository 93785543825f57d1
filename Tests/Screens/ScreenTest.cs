using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CyneTor.Context;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Tool;
using CyneTor.Type;
using CyneTor.View;
using CyneTor.Widget;
using Jalratix;
using Tests.Network;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Valmetec.Model;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using Xunit;
using Timer = Fentanor.AI.Core.Msa.Timer;

namespace Tests.Screens
{
    /// <summary>
    /// Base of the screen tests: the game started to the HUB, and each loaded scene given the views it holds,
    /// built as the engine builds a scene: every serialized field filled, then the objects activated.
    /// </summary>
    public abstract class ScreenTest : ServerTest
    {
        /// <summary>The views of each scene that the test shows, by scene name (SceneHelper).</summary>
        protected readonly Dictionary<string, List<System.Type>> scenes = new Dictionary<string, List<System.Type>>
        {
            { SceneHelper.HEADER_SCENE_NAME, new List<System.Type> { typeof(HeaderView) } },
            { SceneHelper.POPUPS_SCENE_NAME, new List<System.Type>() }
        };

        /// <summary>The popup id of the popup held by each popup view, or of each bare popup.</summary>
        protected static readonly Dictionary<System.Type, int> POPUP_IDS = new Dictionary<System.Type, int>();

        /// <summary>The components of the GameObject of a field ("Class._field"): the first on it, the others on its children; a TilePoolWidget's prefab holds its tile.</summary>
        protected static readonly Dictionary<string, System.Type[]> PARTS = new Dictionary<string, System.Type[]>();

        /// <summary>Components that a built component's GameObject also holds.</summary>
        protected static readonly Dictionary<System.Type, System.Type[]> BESIDE = new Dictionary<System.Type, System.Type[]>();

        /// <summary>The child objects that a built component's GameObject holds, one per type listed.</summary>
        protected static readonly Dictionary<System.Type, System.Type[]> CHILDREN = new Dictionary<System.Type, System.Type[]>();

        /// <summary>The element count of an array field ("Class._field"): three objects by default; lists get one.</summary>
        protected static readonly Dictionary<string, int> COUNTS = new Dictionary<string, int>();

        /// <summary>Engine parts that a built component's GameObject holds, set up after its fields.</summary>
        protected static readonly Dictionary<System.Type, Action<Component>> SETUP = new Dictionary<System.Type, Action<Component>>();

        /// <summary>The subclass that the scene puts in a field ("Class._field").</summary>
        protected static readonly Dictionary<string, System.Type> FIELD_TYPES = new Dictionary<string, System.Type>
        {
            { "StoreTileWidget._priceButtonPrefab", typeof(SF_TitlePriceButton) }
        };

        /// <summary>The class that the scene puts in a field of an abstract type.</summary>
        protected static readonly Dictionary<System.Type, System.Type> CONCRETE = new Dictionary<System.Type, System.Type>
        {
            { typeof(AbstractButton), typeof(StandardButton) }, { typeof(AbstractMissionTileWidget), typeof(PVEMissionTileWidget) }
        };

        /// <summary>
        /// the depth at which Make leaves a component field null, so that objects whose fields hold
        /// objects come to an end; Sequence builds at this depth, which leaves its tweens'
        /// component fields empty
        /// </summary>
        private const int MAX_DEPTH = 5;

        /// <summary>Prefabs are assets of their own, built from the top again, to a few prefabs deep.</summary>
        private static int _prefabDepth;

        /// <summary>
        /// filled once and shared by every test class; a "Class._field" key names the class that
        /// declares the field, so a field inherited from AbstractDetailedMissionTileWidget is keyed
        /// by that class
        /// </summary>
        static ScreenTest()
        {
            // the PopupEnum id of the popup that each popup view of the PopUps scene controls
            var popups = new Dictionary<System.Type, int>
            {
                { typeof(SoldierTrainingPopupView), 1 }, { typeof(SoldierRankUpPopupView), 5 }, { typeof(SimulationPopupView), 6 },
                { typeof(QuickBuyEnergyPopupView), 7 }, { typeof(SoldierInfoSheetPopupView), 8 }, { typeof(GearEquipPopupView), 11 },
                { typeof(GearGradeUpPopupView), 12 }, { typeof(NewSoldierAvailablePopupView), 13 }, { typeof(EventInfoPopupView), 14 },
                { typeof(SoldierFilterPopupView), 15 }, { typeof(PickOrderView), 16 }, { typeof(GearDetailsPopupView), 17 },
                { typeof(ChapterRewardPopUpView), 18 }, { typeof(GDPRPopupView), 21 }
            };
            foreach (KeyValuePair<System.Type, int> popup in popups) POPUP_IDS[popup.Key] = popup.Value;
            BESIDE[typeof(HeaderCurrencyWidget)] = new[] { typeof(SF_BasicButton) };
            BESIDE[typeof(SoldierCollectionTileWidget)] = new[] { typeof(SF_BasicButton), typeof(TutorialElementView) };
            BESIDE[typeof(CollectionTilePoolWidget)] = new[] { typeof(GridLayoutGroup) };
            PARTS["SoldierCollectionTileWidget._activateFeedback"] = new[] { typeof(TutorialElementView) };
            CHILDREN[typeof(SwitchPanelWidget)] = new[] { typeof(SF_SwitchButton), typeof(SF_SwitchButton), typeof(SF_SwitchButton), typeof(SF_SwitchButton) };
            COUNTS["SoldierSheetView._gearButtons"] = SoldiersModel.MOD_SLOT_COUNT;
            // both keys share one array
            BESIDE[typeof(LockWidget)] = BESIDE[typeof(SoldierSheetHeaderWidget)] = new[] { typeof(SF_BasicButton) };
            CHILDREN[typeof(CustomText)] = new[] { typeof(SF_BasicButton) };
            BESIDE[typeof(TweenFillAmount)] = BESIDE[typeof(TweenColor)] = BESIDE[typeof(TweenAlpha)] = new[] { typeof(Image) };
            BESIDE[typeof(TweenAlphaCanvasGroup)] = new[] { typeof(CanvasGroup) };
            BESIDE[typeof(TweenNumberCounter)] = new[] { typeof(CustomText) };
            COUNTS["MissionObjectiveWidget._objectiveIcons"] = 3;
            BESIDE[typeof(MissionObjectiveWidget)] = BESIDE[typeof(MissionObjectiveIconWidget)] = new[] { typeof(UIAnimationSequence) };
            // the sheet's gear sequence: two sequences of two tweens, whose delays the sheet sets
            SETUP[typeof(SoldierSheetView)] = sheet => Field<UIAnimationSequence>(sheet, "_gearEquipSequence").clips = new List<AbstractUIAnimationClip>
            {
                Sequence(sheet.transform, typeof(TweenScale), typeof(TweenNumberCounter)), Sequence(sheet.transform, typeof(TweenScale), typeof(TweenScale))
            };
            // a popup, its background and overlays are hidden until shown
            SETUP[typeof(AbstractPopupView)] = SETUP[typeof(PopupBackgroundView)] = SETUP[typeof(PopupOverlayView)] = popup => Field<GameObject>(popup, "_root").SetActive(false);
            SETUP[typeof(ItemPoolWidget)] = pool => ScrollView(pool.transform, typeof(HorizontalLayoutGroup));
            // the ScrollRect's setup runs in two steps, in this order: the content must exist
            // before the second step puts it under the scroll, which is also its own viewport
            SETUP[typeof(ScrollRect)] = scroll => ((ScrollRect)scroll).content = (RectTransform)new GameObject("Content", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform;
            SETUP[typeof(ScrollRect)] += scroll => ((ScrollRect)scroll).content.SetParent(((ScrollRect)scroll).viewport = (RectTransform)scroll.transform);
            // the carrousel gets a Canvas, then a CanvasScaler on the same object
            SETUP[typeof(MissionCarrouselWidget)] = carrousel => carrousel.gameObject.AddComponent<Canvas>().gameObject.AddComponent<CanvasScaler>();
            PARTS["CompletionPanelWidget._standardIconButtonPrefab"] = new[] { typeof(SF_StandardIconButton) };
            PARTS["PVEMissionChoiceView._chapterButtonPrefab"] = new[] { typeof(ChapterButton) };
            BESIDE[typeof(AbstractMissionTileWidget)] = new[] { typeof(SF_BasicButton) };
            COUNTS["AbstractDetailedMissionTileWidget._enemyTiles"] = COUNTS["TabPanelWidget._tabs"] = 4;
            BESIDE[typeof(OrderTileWidget)] = new[] { typeof(CanvasGroup) };
            PARTS["ObjectiveListWidget._objectiveWidgetPrefab"] = new[] { typeof(ObjectiveWidget) };
            BESIDE[typeof(ObjectiveWidget)] = new[] { typeof(TutorialElementView) };
            BESIDE[typeof(PickSoldierSelectedWidget)] = new[] { typeof(SF_BasicButton) };
            PARTS["PickSoldierSelectedWidget._leaderChipCanvas"] = new[] { typeof(SF_BasicButton) };
            COUNTS["PickTeamOrderView._orderButtons"] = PlayerModel.ORDER_MAX_COUNT;
            COUNTS["PickTeamOrderView._selectedSoldierTiles"] = PlayerModel.SOLDIER_MAX_COUNT;
            CHILDREN[typeof(Image)] = new[] { typeof(CustomText) };
            PARTS["AbstractDetailedMissionTileWidget.fightButton"] = new[] { typeof(TutorialElementView) };
            // the soldier sheet's gear buttons show the tooltip of their gear
            SETUP[typeof(GearButton)] = gear => gear.gameObject.AddComponent<InfoToolTipView>();
            CHILDREN[typeof(SoldierRankWidget)] = new[] { typeof(Image), typeof(Image), typeof(Image), typeof(Image), typeof(Image) };
            // the soldier overview's chart: a part per overview of the data, each a frame, its fill and its title
            SETUP[typeof(RadialChartWidget)] = chart => SetField(chart, "_nbParts", 2);
            PARTS["RadialChartWidget._partPrefab"] = new[] { typeof(Image), typeof(Image) };
            PARTS["SoldierInfoSheetAbilityWidget._abilityPrefab"] = new[] { typeof(AbilityWidget), typeof(Image) };
        }

        /// <summary>
        /// every test instance hooks the scene loads; the handler reads scenes at load time, so
        /// entries that a subclass constructor adds afterwards still count
        /// </summary>
        protected ScreenTest()
        {
            SceneManager.sceneLoaded += (scene, mode) => BuildScene(scene.name);
        }

        protected static T Model<T>() where T : IModel
        {
            return current.models.GetModel<T>();
        }

        protected static T Service<T>() where T : Valmetec.Service.AbstractService
        {
            return (T)current.services.Find(service => service is T);
        }

        protected static int state
        {
            get { return Model<ApplicationStateHistoryModel>().currentStateId; }
        }

        /// <summary>Starts the game for a returning player and runs it to the HUB.</summary>
        protected static void StartToHub()
        {
            StartGame();
            RunUntil(() => Model<StartingApplicationModel>().state == ModelState.READY);
            EngineLoop.RunFrames(3);
        }

        /// <summary>Starts the game for a returning player.</summary>
        protected static void StartGame()
        {
            PlayerPrefs.SetInt("TCSF_First_Session", 1);
            // the path from which the game loads its notification prefab
            Resources.Register("Prefabs/UI/NotifPrefab", new GameObject("NotifPrefab", typeof(RectTransform), typeof(Image)));
            StartProxy<GameContextProxy>();
        }

        /// <summary>Prepares and plays the mission to a victory through the server, as ActivityTests do.</summary>
        protected static void WinMission(uint chapterId, uint missionId)
        {
            PlayerModel player = Model<PlayerModel>();
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_CHAPTER, chapterId));
            Dispatch(new CampaignEvent(CampaignEvent.UPDATE_MISSION, missionId));
            Dispatch(new BattleEvent(BattleEvent.INITIALIZE_BATTLE));
            // int.MinValue marks "not yet answered": the wait below ends once the answer to
            // MISSION_PREPARE has changed it
            player.completedObjectiveQuantity = int.MinValue;
            Dispatch(new NetworkEvent(NetworkEvent.MISSION_PREPARE));
            RunUntil(() => player.completedObjectiveQuantity != int.MinValue);
            BattleModel battle = Model<BattleModel>();
            battle.missionObjective = 7;
            battle.alliesCharacterRecaps = new List<CharacterRecap>();
            battle.enemiesCharacterRecaps = new List<CharacterRecap>();
            battle.timer = new Timer(180f, false, null);
            bool synchronised = false;
            // bound before MISSION_PLAY is dispatched, so a synchronisation that comes during the
            // dispatch's frames is not missed
            battle.missionSynchronised.Bind(() => synchronised = true);
            Dispatch(new NetworkEvent(NetworkEvent.MISSION_PLAY));
            RunUntil(() => synchronised);
        }

        /// <summary>Builds the views of a scene, if the tests name any.</summary>
        protected void BuildScene(string scene)
        {
            // a scene that the tests don't name is left as loaded, with no views
            if (!scenes.TryGetValue(scene, out List<System.Type> types)) return;
            var root = new GameObject(scene);
            // the root stays inactive while the views are built, so no Awake or OnEnable runs on a
            // half-filled view; activating it at the end runs them with every field set, as a
            // loaded scene does
            root.SetActive(false);
            foreach (System.Type type in types) Build(type, root.transform, 0);
            if (scene == SceneHelper.POPUPS_SCENE_NAME)
            {
                // the popups' background 0 and the overlays 0 (none) and 1 (blur)
                Build(typeof(PopupBackgroundView), root.transform, 0);
                Build(typeof(PopupOverlayView), root.transform, 0);
                ((PopupOverlayView)Build(typeof(PopupOverlayView), root.transform, 0)).overlayId = 1;
            }
            root.SetActive(true);
        }

        /// <summary>A prefab that the code loads from the resources by its path, built as the scenes' prefabs.</summary>
        protected static T RegisterPrefab<T>(string path) where T : Component
        {
            return (T)RegisterPrefab(typeof(T), path);
        }

        internal static Component RegisterPrefab(System.Type type, string path)
        {
            var holder = new GameObject("Prefabs", typeof(RectTransform));
            // inactive, so the prefab's own Awake and OnEnable don't run on the asset itself
            holder.SetActive(false);
            // kept through the scenes' loads, as an asset is
            UnityEngine.Object.DontDestroyOnLoad(holder);
            Component made = Build(type, holder.transform, 0);
            Resources.Register(path, made.gameObject);
            return made;
        }

        /// <summary>A GameObject under the parent with the component, its serialized fields filled.</summary>
        private static Component Build(System.Type type, Transform parent, int depth)
        {
            // every object gets a RectTransform, as the UI's objects have
            var go = new GameObject(type.Name, typeof(RectTransform));
            go.transform.SetParent(parent);
            return Build(type, go, depth);
        }

        private static Component Build(System.Type type, GameObject go, int depth)
        {
            if ((typeof(AbstractButton).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type)) && go.GetComponent<Image>() == null)
            {
                // a button's background and title, then its icons and labels
                go.AddComponent<Image>();
                new GameObject("Title", typeof(RectTransform), typeof(CustomText)).transform.SetParent(go.transform);
                for (int i = 0; i < 3; i++)
                {
                    new GameObject("Icon", typeof(RectTransform), typeof(Image)).transform.SetParent(go.transform);
                    new GameObject("Label", typeof(RectTransform), typeof(CyneTor.Tool.CustomText)).transform.SetParent(go.transform);
                }
            }
            // the tables' entries for base classes apply too: AbstractMissionTileWidget's button
            // serves every mission tile; parts beside are built on the same object at the same
            // depth, children one level deeper
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                if (BESIDE.TryGetValue(t, out System.Type[] beside))
                {
                    foreach (System.Type other in beside) Build(other, go, depth);
                }
                if (CHILDREN.TryGetValue(t, out System.Type[] children))
                {
                    foreach (System.Type child in children) Build(child, go.transform, depth + 1);
                }
            }
            // widgets, and classes with no namespace, get an Image unless they already hold a
            // Graphic: a GameObject takes only one Graphic
            if ((type.Namespace ?? "CyneTor.Widget").StartsWith("CyneTor.Widget") && go.GetComponent<Graphic>() == null) go.AddComponent<Image>();
            // a BESIDE or button step may already have added this type; it is then reused, not
            // doubled
            Component component = go.GetComponent(type) ?? go.AddComponent(type);
            // fields come first, then SETUP, which reads them (_root, _gearEquipSequence); the
            // setups run from the type up through its base classes
            Fill(component, go.transform, depth);
            for (System.Type t = type; t != null; t = t.BaseType)
            {
                if (SETUP.TryGetValue(t, out Action<Component> setup)) setup(component);
            }
            // the id is looked up by the exact type, not by its bases; popups held below the view,
            // inactive ones too, get the view's id unless they already have one
            if (component is AbstractPopupView popup && POPUP_IDS.TryGetValue(type, out int id)) popup.popupId = id;
            foreach (AbstractPopupView held in go.GetComponentsInChildren<AbstractPopupView>(true))
            {
                if (POPUP_IDS.TryGetValue(type, out id) && held.popupId == 0) held.popupId = id;
            }
            return component;
        }

        /// <summary>Fills the null serialized fields as a scene would: objects, lists, strings, serializable classes.</summary>
        private static void Fill(object target, Transform owner, int depth)
        {
            // the walk stops at engine classes, so the fields of MonoBehaviour and of engine
            // components (Image, ScrollRect) are never filled here
            for (System.Type declaring = target.GetType(); declaring != null && !(declaring.Namespace ?? "").StartsWith("UnityEngine") && declaring != typeof(object); declaring = declaring.BaseType)
            {
                foreach (FieldInfo field in declaring.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity's serialization rule: the field is public or [SerializeField], not
                    // readonly, and not [NonSerialized]
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute))) continue;
                    string key = field.DeclaringType.Name + "." + field.Name;
                    // any field whose name holds "prefab", in any case, is built as an asset
                    // outside its owner, not under it
                    bool prefab = field.Name.ToLower().Contains("prefab");
                    object value = field.GetValue(target);
                    // a list that its initializer created empty gets its one element here; the
                    // non-null check below then skips it
                    if (value is IList list && list.Count == 0 && field.FieldType.IsGenericType && ListOfObjects(field.FieldType.GetGenericArguments()[0]))
                    {
                        AddOne(list, field, owner, depth);
                    }
                    // UnityEngine.Object's own null test, so a destroyed object counts as missing;
                    // fields that are already set are kept
                    if (value is UnityEngine.Object obj ? obj != null : value != null) continue;
                    System.Type type = FIELD_TYPES.TryGetValue(key, out System.Type subclass) ? subclass : field.FieldType;
                    // an array is made under the "Class._field" key that COUNTS uses; everything
                    // else is named after the field, whether as a child GameObject or as the
                    // Shader looked up
                    field.SetValue(target, value = prefab ? Prefab(type, field.Name, key, target.GetType(), depth) : Make(type, owner, depth, type.IsArray ? key : field.Name));
                    // prefabs get their PARTS inside Prefab, so only scene objects get them here
                    if (value is GameObject part && !prefab) AddParts(part, key, depth);
                    if (value is Component made && !prefab) AddParts(made.gameObject, key, depth);
                    if (value is IList madeList && field.FieldType.IsGenericType && ListOfObjects(field.FieldType.GetGenericArguments()[0]))
                    {
                        AddOne(madeList, field, owner, depth);
                    }
                }
            }
        }

        /// <summary>An animation sequence of the tweens, under the parent.</summary>
        protected static UIAnimationSequence Sequence(Transform parent, params System.Type[] tweens)
        {
            // built at MAX_DEPTH, so the component fields of the sequence and its tweens stay
            // null; the tweens sit beside the sequence under the parent, not under the sequence
            var sequence = (UIAnimationSequence)Build(typeof(UIAnimationSequence), parent, MAX_DEPTH);
            foreach (System.Type tween in tweens) sequence.clips.Add((AbstractUIAnimationClip)Build(tween, parent, MAX_DEPTH));
            return sequence;
        }

        /// <summary>A scroll view under the parent, its content laid out by the layout group.</summary>
        protected static ScrollRect ScrollView(Transform parent, System.Type layout)
        {
            var view = new GameObject("ScrollView", typeof(RectTransform), typeof(ScrollRect));
            view.transform.SetParent(parent);
            var content = new GameObject("Content", typeof(RectTransform), layout);
            content.transform.SetParent(view.transform);
            ScrollRect scroll = view.GetComponent<ScrollRect>();
            scroll.content = (RectTransform)content.transform;
            scroll.viewport = (RectTransform)view.transform;
            return scroll;
        }

        /// <summary>The PARTS of a field's object: the first type on it, the others on children.</summary>
        private static bool AddParts(GameObject go, string key, int depth)
        {
            // false when the key has no parts, so that Prefab falls back to a pool's tile
            if (!PARTS.TryGetValue(key, out System.Type[] parts)) return false;
            Build(parts[0], go, depth + 1);
            for (int i = 1; i < parts.Length; i++) Build(parts[i], go.transform, depth + 1);
            return true;
        }

        /// <summary>A prefab asset: built outside the scenes and the player loop, copied by Instantiate.</summary>
        private static object Prefab(System.Type type, string name, string key, System.Type owner, int depth)
        {
            // prefabs nested past MAX_DEPTH leave the field null; the counter goes back down as
            // each prefab is done
            if (_prefabDepth > MAX_DEPTH) return null;
            // a prefab restarts from its nesting level: a prefab field met at depth 4 by a first
            // prefab builds from min(4, 0) = 0, so its own fields are all filled
            depth = Math.Min(depth, _prefabDepth++);
            var holder = new GameObject("Prefabs", typeof(RectTransform));
            holder.SetActive(false);
            object made = Make(type, holder.transform, depth, name);
            System.Type pool = owner;
            while (pool != null && !(pool.IsGenericType && pool.GetGenericTypeDefinition() == typeof(TilePoolWidget<>))) pool = pool.BaseType;
            GameObject go = made is Component part ? part.gameObject : made as GameObject;
            if (go != null && !AddParts(go, key, depth) && pool != null) Build(pool.GetGenericArguments()[0], go, depth + 1);
            // a path unique to the holder, through its instance id, so no two prefabs share one
            Resources.Register("Prefabs/" + holder.GetInstanceID(), holder);
            _prefabDepth--;
            return made;
        }

        private static void AddOne(IList list, FieldInfo field, Transform owner, int depth)
        {
            object element = Make(field.FieldType.GetGenericArguments()[0], owner, depth, field.Name);
            // an abstract element, or one past MAX_DEPTH, is null, and the list then stays empty
            if (element != null) list.Add(element);
        }

        /// <summary>Lists of scene objects are given one element, as a scene gives them some.</summary>
        private static bool ListOfObjects(System.Type element)
        {
            // objects here are GameObjects, abstract types that CONCRETE maps, and components that
            // are not abstract
            return element == typeof(GameObject) || CONCRETE.ContainsKey(element) || (typeof(Component).IsAssignableFrom(element) && !element.IsAbstract);
        }

        private static object Make(System.Type type, Transform owner, int depth, string name)
        {
            if (type == typeof(string)) return "";
            if (type == typeof(Material)) return new Material((Shader)null);
            // looked up by the field's name
            if (type == typeof(Shader)) return Shader.Find(name);
            if (type == typeof(Sprite)) return Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name, typeof(RectTransform));
                go.transform.SetParent(owner);
                return go;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                var go = new GameObject(name, typeof(RectTransform));
                go.transform.SetParent(owner);
                return go.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (CONCRETE.TryGetValue(type, out System.Type concrete)) type = concrete;
                // abstract types that CONCRETE doesn't map, and components at MAX_DEPTH, are left
                // null
                return type.IsAbstract || depth >= MAX_DEPTH ? null : Build(type, owner, depth + 1);
            }
            if (type.IsArray)
            {
                // a scene's slots: three of them unless COUNTS says otherwise
                var array = Array.CreateInstance(type.GetElementType(), COUNTS.TryGetValue(name, out int count) ? count : ListOfObjects(type.GetElementType()) || type.GetElementType().IsValueType && !type.GetElementType().IsPrimitive && !type.GetElementType().IsEnum ? 3 : 0);
                for (int i = 0; i < array.Length; i++) array.SetValue(Make(type.GetElementType(), owner, depth, name), i);
                return array;
            }
            // lists start empty; Fill gives lists of objects their one element
            if (typeof(IList).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type);
            // serializable classes with a parameterless constructor, and serializable structs, are
            // made and filled at the same depth; engine objects are left out
            if ((type.IsClass || (type.IsValueType && !type.IsPrimitive && !type.IsEnum)) && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute)) && (type.IsValueType || type.GetConstructor(System.Type.EmptyTypes) != null)
                && !typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                object made = Activator.CreateInstance(type);
                Fill(made, owner, depth);
                return made;
            }
            // interfaces, delegates and unserializable classes stay null; value fields never reach
            // Make, since their boxed value is never null
            return null;
        }

        /// <summary>The view of that type in the loaded scenes.</summary>
        protected static T View<T>() where T : Component
        {
            // FindObjectOfType sees only active objects, so a view whose own object is hidden
            // fails the assert
            T found = UnityEngine.Object.FindObjectOfType<T>();
            Assert.True(found != null, typeof(T).Name + " not found");
            return found;
        }

        /// <summary>A serialized field of a view, as the scene filled it.</summary>
        protected static T Field<T>(object target, string name)
        {
            System.Type type = target.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>A tap on a button, then the frames of the buttons' half-second spam shield.</summary>
        protected static void Click(AbstractButton button)
        {
            // a hidden or disabled button fails the test instead of taking the tap
            Assert.True(button.isActiveAndEnabled, button.name + " is not shown");
            button.OnPointerClick(new PointerEventData { pressPosition = Vector2.zero, position = Vector2.zero });
            EngineLoop.RunFrames(31);
        }

        /// <summary>Sets a serialized value of a component as the scene gives it.</summary>
        protected static void SetField(object target, string name, object value)
        {
            System.Type type = target.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null) type = type.BaseType;
            type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        protected static void Dispatch(Valmetec.Event.IEvent evt)
        {
            current.dispatcher.Dispatch(evt);
            EngineLoop.RunFrames(2);
        }

        protected static void Back()
        {
            Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, false));
        }
    }
}
