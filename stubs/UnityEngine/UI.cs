// Stand-in for Unity's UnityEngine.UI: graphics (Graphic, Image, Text) are holders of what is set on
// them and draw nothing (a graphic's changes call its dirty-layout callbacks; CrossFadeAlpha fades its
// canvas renderer's alpha over time); Button, Toggle and Slider fire their events as in Unity; ScrollRect
// moves its content with the drag or a normalized position; layout groups, the layout element and the
// canvas scaler hold their settings; LayoutRebuilder runs the layout of the rects marked for rebuild once
// a frame, after LateUpdate, as the canvas update does.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Graphics keep what is set on them and report size changes by marking their rect for rebuild
    /// and calling their dirty-layout callbacks; LayoutRebuilder then walks each marked subtree,
    /// calculating sizes before setting them. EventSystems pointer events drive the controls: a
    /// click invokes a button or flips a toggle, a drag moves scroll content or sets a slider's
    /// value, and toggles in a group turn the others off.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public sealed class Font : Object
    {
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultGraphicMaterial;
        private readonly List<UnityAction> _onDirtyLayout = new List<UnityAction>();
        private IEnumerator _fade;
        [SerializeField] private Material _material;

        public virtual Color color { get; set; } = Color.white;

        public bool raycastTarget { get; set; } = true;

        /// <summary>The material set on the graphic, else the UI's default material.</summary>
        public virtual Material material
        {
            get { return _material ?? (_defaultGraphicMaterial ?? (_defaultGraphicMaterial = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" })); }
            set { _material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>(); }
        }

        public void RegisterDirtyLayoutCallback(UnityAction action)
        {
            _onDirtyLayout.Add(action);
        }

        public void UnregisterDirtyLayoutCallback(UnityAction action)
        {
            _onDirtyLayout.Remove(action);
        }

        /// <summary>The graphic's size may have changed: marks its layout for rebuild and calls the callbacks.</summary>
        internal void SetLayoutDirty()
        {
            if (!IsActive()) return;
            if (rectTransform != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            foreach (UnityAction action in _onDirtyLayout.ToArray()) action();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetLayoutDirty();
        }

        protected override void OnDisable()
        {
            if (rectTransform != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            foreach (UnityAction action in _onDirtyLayout.ToArray()) action();
            base.OnDisable();
        }

        /// <summary>Fades the canvas renderer's alpha to alpha in duration seconds (at once when inactive).</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (_fade != null) StopCoroutine(_fade);
            _fade = null;
            CanvasRenderer renderer = canvasRenderer;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                renderer.SetAlpha(alpha);
                return;
            }
            _fade = Fade(renderer, renderer.GetAlpha(), alpha, duration, ignoreTimeScale);
            StartCoroutine(_fade);
        }

        private IEnumerator Fade(CanvasRenderer renderer, float from, float to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0f; elapsed < duration; elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime)
            {
                renderer.SetAlpha(Mathf.Lerp(from, to, elapsed / duration));
                yield return null;
            }
            renderer.SetAlpha(to);
            _fade = null;
        }

        /// <summary>Fills the mesh that the canvas would draw; nothing is drawn here.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite _sprite;
        private Sprite _overrideSprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set
            {
                if (_sprite == value) return;
                _sprite = value;
                SetLayoutDirty();
            }
        }

        /// <summary>The sprite shown in place of sprite; sprite when none is set.</summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : _sprite; }
            set
            {
                if (_overrideSprite == value) return;
                _overrideSprite = value;
                SetLayoutDirty();
            }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string _text = "";

        public virtual string text
        {
            get { return _text; }
            set
            {
                if (_text == value) return;
                _text = value;
                SetLayoutDirty();
            }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
    }

    /// <summary>Holds the vertices that a graphic fills in OnPopulateMesh.</summary>
    public class VertexHelper
    {
        private readonly List<Vector3> _positions = new List<Vector3>();

        public void Clear()
        {
            _positions.Clear();
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool _dragging;
        private Vector2 _pointerStart;
        private Vector3 _contentStart;

        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        /// <summary>The scroll speed; no inertia is simulated.</summary>
        public Vector2 velocity { get; set; }

        private Rect viewRect
        {
            get { return viewport != null ? viewport.rect : ((RectTransform)transform).rect; }
        }

        /// <summary>0 when the content's left edge is at the view's, 1 when its right edge is at the view's.</summary>
        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = content.rect.width - viewRect.width;
                return hidden <= 0f ? 0f : (viewRect.xMin - (content.localPosition.x + content.rect.xMin)) / hidden;
            }
            set
            {
                float hidden = content.rect.width - viewRect.width;
                Vector3 position = content.localPosition;
                position.x = viewRect.xMin - value * hidden - content.rect.xMin;
                content.localPosition = position;
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            _dragging = true;
            _pointerStart = eventData.position;
            _contentStart = content.localPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive()) return;
            // Moves the content by the whole pointer delta on both axes, with no bounds or
            // elasticity, unlike Unity's ScrollRect, which follows its horizontal, vertical and
            // movement type settings.
            content.localPosition = _contentStart + (Vector3)(eventData.position - _pointerStart);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable { get; set; } = true;

        /// <summary>A press selects the object in the event system.</summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive() && interactable && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject, eventData);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here, unlike Unity, whose Button and Toggle react to the
            // left button only.
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private ToggleGroup _group;
        [SerializeField] private bool _isOn;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group._toggles.Remove(this);
                _group = value;
                if (_group != null && IsActive()) _group._toggles.Add(this);
            }
        }

        /// <summary>A change calls the listeners; a toggle turned on turns the others of its group off.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                // Turning a grouped toggle off always succeeds here, unlike Unity, whose group
                // with allowSwitchOff false (its default) keeps its last toggle on.
                if (value && _group != null && IsActive()) _group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_group != null) _group._toggles.Add(this);
        }

        protected override void OnDisable()
        {
            if (_group != null) _group._toggles.Remove(this);
            base.OnDisable();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> _toggles = new List<Toggle>();

        /// <summary>Turns off the other toggles of the group.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other != toggle) other.isOn = false;
            }
        }
    }

    public class Slider : Selectable, IDragHandler
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private bool _wholeNumbers;
        [SerializeField] private float _value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                Set(_value);
            }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value);
            }
        }

        public bool wholeNumbers
        {
            get { return _wholeNumbers; }
            set
            {
                _wholeNumbers = value;
                Set(_value);
            }
        }

        public float value
        {
            get { return _value; }
            set { Set(value); }
        }

        /// <summary>Keeps the value between the bounds (whole if asked) and calls the listeners when it changes.</summary>
        private void Set(float input)
        {
            float clamped = Mathf.Clamp(input, _minValue, _maxValue);
            if (_wholeNumbers) clamped = Mathf.Round(clamped);
            if (_value == clamped) return;
            _value = clamped;
            onValueChanged.Invoke(clamped);
        }

        /// <summary>Sets the value from where the pointer is along the slider's width.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            RectTransform rect = transform as RectTransform;
            if (!IsActive() || !interactable || rect == null || rect.rect.width <= 0f) return;
            float local = rect.InverseTransformPoint(eventData.position).x;
            // Maps the pointer left to right only and takes any button, unlike Unity, which
            // follows the slider's direction setting and reacts to the left button only.
            value = Mathf.Lerp(_minValue, _maxValue, (local - rect.rect.xMin) / rect.rect.width);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public float matchWidthOrHeight { get; set; }
    }

    /// <summary>A layout group's settings; the layout groups here hold them and place nothing.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public float flexibleWidth { get; set; } = -1f;
    }

    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController
    {
    }

    public static class LayoutRebuilder
    {
        private static readonly List<RectTransform> _marked = new List<RectTransform>();

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // Marks only the given rect, unlike Unity, which climbs to the topmost parent holding
            // a layout group and rebuilds from there, so Rebuild here walks just this rect's
            // subtree.
            if (!_marked.Contains(rect)) _marked.Add(rect);
        }

        /// <summary>Lays out each marked rect: sizes bottom-up, then positions top-down, horizontal before vertical.</summary>
        internal static void Rebuild()
        {
            RectTransform[] marked = _marked.ToArray();
            _marked.Clear();
            foreach (RectTransform rect in marked)
            {
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                Calculate(rect, true);
                Set(rect, true);
                Calculate(rect, false);
                Set(rect, false);
            }
        }

        private static void Calculate(Transform t, bool horizontal)
        {
            foreach (Transform child in t) if (child.gameObject.activeInHierarchy) Calculate(child, horizontal);
            foreach (ILayoutElement element in t.GetComponents<ILayoutElement>())
            {
                if (!(element is Behaviour b) || !b.isActiveAndEnabled) continue;
                if (horizontal) element.CalculateLayoutInputHorizontal();
                else element.CalculateLayoutInputVertical();
            }
        }

        private static void Set(Transform t, bool horizontal)
        {
            foreach (ILayoutController controller in t.GetComponents<ILayoutController>())
            {
                if (!(controller is Behaviour b) || !b.isActiveAndEnabled) continue;
                if (horizontal) controller.SetLayoutHorizontal();
                else controller.SetLayoutVertical();
            }
            foreach (Transform child in t) if (child.gameObject.activeInHierarchy) Set(child, horizontal);
        }
    }
}
