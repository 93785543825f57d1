// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour (a MonoBehaviour with the UI's overridable
// messages), the event system that keeps the selected object, the event data handed to handlers and the
// handler interfaces that input calls.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>Editor message: the loop never sends it.</summary>
        protected virtual void Reset()
        {
        }

        /// <summary>Sent when a CanvasGroup above (or on) this object changes.</summary>
        protected virtual void OnCanvasGroupChanged()
        {
        }

        /// <summary>Sent by the animation system after it wrote animated properties; no animation runs here.</summary>
        protected virtual void OnDidApplyAnimationProperties()
        {
        }

        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>Tracks the selected object; the first one enabled is the current one.</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly System.Collections.Generic.List<EventSystem> _systems = new System.Collections.Generic.List<EventSystem>();

        public static EventSystem current
        {
            get { return _systems.Count > 0 ? _systems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            currentSelectedGameObject = selected;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _systems.Add(this);
        }

        protected override void OnDisable()
        {
            _systems.Remove(this);
            base.OnDisable();
        }
    }

    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData() : base(EventSystem.current)
        {
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        /// <summary>Current pointer position, in screen pixels.</summary>
        public Vector2 position { get; set; }

        /// <summary>Where the pointer went down, in screen pixels.</summary>
        public Vector2 pressPosition { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}
