/*
 * Base MonoBehaviour for popups. On Start it registers itself with the PopupManager singleton,
 * then runs the subclass's Initialize. Show and Hide switch a root GameObject on or off, together
 * with the background view looked up by backgroundId, and fire start and end signals around that
 * switch. Show also records the PopupSequence it belongs to and announces itself through
 * PopupManager.currentPopupChanged. Dispose clears that sequence and disposes all four signals.
 */
using UnityEngine;
using Signal;

namespace Jalratix
{
    public abstract class AbstractPopupView : MonoBehaviour
    {
        /// <summary>
        /// Fixed negative IDs that the standard informative and confirmation popups return from
        /// their popupId overrides.
        /// </summary>
        public static readonly int INFORMATIVE_POPUP_ID = -100;
        public static readonly int CONFIRMATION_POPUP_ID = -200;

        [HideInInspector]
        [SerializeField]
        private int _popupId = 0;

        [HideInInspector]
        [SerializeField]
        protected int _backgroundId = 0;

        [SerializeField]
        protected GameObject _root = null;

        protected PopupSequence _currentSequence = null;

        protected Signal<AbstractPopupView> _showStarted = new Signal<AbstractPopupView>();
        protected Signal<AbstractPopupView> _hideStarted = new Signal<AbstractPopupView>();
        protected Signal<AbstractPopupView> _showEnded = new Signal<AbstractPopupView>();
        protected Signal<AbstractPopupView> _hideEnded = new Signal<AbstractPopupView>();

        public virtual int popupId {
            get {
                return _popupId;
            }
            set {
                _popupId = value;
            }
        }

        public virtual int backgroundId {
            get {
                return _backgroundId;
            }
            set {
                _backgroundId = value;
            }
        }

        public Signal<AbstractPopupView> showStarted {
            get {
                return _showStarted;
            }
        }

        public Signal<AbstractPopupView> hideStarted {
            get {
                return _hideStarted;
            }
        }

        public Signal<AbstractPopupView> showEnded {
            get {
                return _showEnded;
            }
        }

        public Signal<AbstractPopupView> hideEnded {
            get {
                return _hideEnded;
            }
        }

        public PopupSequence currentSequence {
            get {
                return _currentSequence;
            }
        }

        /// <summary>
        /// Registration comes before Initialize, so the manager already knows this view when the
        /// subclass wires its handlers.
        /// </summary>
        protected virtual void Start() {
            PopupManager.instance.RegisterPopupView(this);
            Initialize();
        }

        public abstract void Initialize();

        /// <summary>
        /// In this base version showEnded fires straight after showStarted in the same call,
        /// because activating the root is instant. currentPopupChanged fires last, once the view is
        /// visible.
        /// </summary>
        public virtual void Show(PopupSequence sequence) {
            PopupManager.instance.GetBackgroundView(_backgroundId).Show();

            _currentSequence = sequence;
            _showStarted.Execute(this);
            _root.SetActive(true);
            _showEnded.Execute(this);

            PopupManager.instance.currentPopupChanged.Execute(this);
        }

        /// <summary>
        /// Unlike Show, Hide leaves _currentSequence set; only Dispose clears it.
        /// </summary>
        public virtual void Hide() {
            PopupManager.instance.GetBackgroundView(_backgroundId).Hide();

            _hideStarted.Execute(this);
            _root.SetActive(false);
            _hideEnded.Execute(this);
        }

        internal void Dispose() {
            _currentSequence = null;

            _showStarted.Dispose();
            _showEnded.Dispose();
            _hideStarted.Dispose();
            _hideEnded.Dispose();
        }

        public virtual void Skip() { }
    }
}
