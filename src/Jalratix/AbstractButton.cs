using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Jalratix
{
	[ExecuteInEditMode]
	[AddComponentMenu("")]
	public abstract class AbstractButton : UIBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		#region Variables

		/// <summary>
		/// Seconds of Time.time. A click within 0.5 s of the last accepted click is dropped.
		/// </summary>
		private static readonly float SPAMMING_SHIELD_DELAY = 0.5f;
		/// <summary>
		/// Fraction of Screen.width, not pixels. On a 1920 px wide screen the limit is 0.017605634
		/// × 1920 ≈ 33.8 px between press and release.
		/// </summary>
		private static readonly float DRAG_THRESHOLD = 0.017605634f;

		/// <summary>
		/// Graphics that are going to be affected by the button's animation.
		/// </summary>
		[SerializeField]
		protected Graphic _targetGraphic = null;

		/// <summary>
		/// Default sprite.
		/// </summary>
		[Space]
		[SerializeField]
		public Sprite defaultSprite = null;
		/// <summary>
		/// Default color.
		/// </summary>
		[SerializeField]
		public Color defaultColor = Color.white;
		[SerializeField]
		public AudioSource defaultAudio = null;

		/// <summary>
		/// Children text.
		/// </summary>
		protected Text[] _textComponents = null;
		/// <summary>
		/// Children images.
		/// </summary>
		protected Image[] _imageComponents = null;
		/// <summary>
		/// Target Audio.
		/// </summary>
		protected AudioSource _audio = null;

		/// <summary>
		/// Called when the button is clicked.
		/// </summary>
		[SerializeField]
		protected ButtonClickedEvent _onClick = new ButtonClickedEvent();
		/// <summary>
		/// Called when the button is pressed or released.
		/// </summary>
		[SerializeField]
		protected ButtonPressedEvent _onPress = new ButtonPressedEvent();

		/// <summary>
		/// Is the button interactable.
		/// </summary>
		[SerializeField]
		protected bool _interactable = true;

		/// <summary>
		/// CanvasGroup components of the target and its parents.
		/// </summary>
		private readonly List<CanvasGroup> _canvasGroupCache = new List<CanvasGroup>();

		private ScrollRect _scrollRect = null;
		/// <summary>
		/// A negative value means no click has been accepted yet, since Time.time starts at zero.
		/// </summary>
		private float _lastTimeSincePressed = -1;

		private bool _isPointerDown = false;
		private bool _isPointerInside = false;

		/// <summary>
		/// Cached by OnCanvasGroupChanged. IsInteractable combines it with _interactable.
		/// </summary>
		protected bool _canvasGroupAllowInteraction = true;

		#endregion

		#region UIBehaviour methods

		protected override void Awake()
		{
			if (_targetGraphic == null)
				_targetGraphic = GetComponent<Graphic>();

			// Filled only when still null, so arrays already set by OnStateChanged are kept.
			// Inactive children are included.
			if (_textComponents == null) _textComponents = GetComponentsInChildren<Text>(true);
			if (_imageComponents == null) _imageComponents = GetComponentsInChildren<Image>(true);
		}

		protected override void Reset()
		{
			_targetGraphic = GetComponent<Graphic>();
		}

		#endregion

		#region AbstractButtonMethods

		/// <summary>
		/// Used when the button is clicked.
		/// </summary>
		protected virtual void Click()
		{
			// Plain buttons have no state, so -1 is reported. AbstractStateButton passes its
			// current state id instead.
			_onClick.Invoke(-1);
		}

		/// <summary>
		/// Used when the button is pressed or released.
		/// </summary>
		/// <param name="isPressed">Was the button pressed.</param>
		protected virtual void Press(bool isPressed)
		{
			_onPress.Invoke(isPressed);
		}

		protected bool IsPressed()
		{
			return _isPointerDown && _isPointerInside;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Getter - Setter of the button image.
		/// </summary>
		public Image image
		{
			get { return _targetGraphic as Image; }
			set { _targetGraphic = value; }
		}

		/// <summary>
		/// Getter - Setter for onClick event.
		/// </summary>
		public ButtonClickedEvent onClick
		{
			get { return _onClick; }
			set { _onClick = value; }
		}

		/// <summary>
		/// Getter - Setter for onPress event.
		/// </summary>
		public ButtonPressedEvent onPress
		{
			get { return _onPress; }
			set { _onPress = value; }
		}

		/// <summary>
		/// Getter - Setter for interactable.
		/// </summary>
		public bool interactable
		{
			get { return _interactable; }
			set { _interactable = value; }
		}

		#endregion

		#region Event system methods (IPointer...)

		/// <summary>
		/// Used when a pointer click the button.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnPointerClick(PointerEventData eventData)
		{
			// A click counts only if the release lies within DRAG_THRESHOLD × Screen.width of the
			// press point and the shield delay has passed.
			if (IsActive() && IsInteractable())
			{
				//is the button currently clicked?
				//BUG: there is no distinction between right and left click!
				if (Vector2.Distance(eventData.pressPosition, eventData.position) < DRAG_THRESHOLD * Screen.width)
				{
					//Is first click or last click was a large time before
					if (_lastTimeSincePressed < 0 || Time.time - _lastTimeSincePressed > SPAMMING_SHIELD_DELAY)
					{
						// The time is recorded only for accepted clicks, so rejected taps do not
						// extend the 0.5 s window.
						_lastTimeSincePressed = Time.time;

						Click();
					}
				}
			}
		}

		/// <summary>
		/// Used when a pointer press the button.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnPointerDown(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				_isPointerDown = true;

				Press(true);
			}
		}

		/// <summary>
		/// Used when a pointer release the button.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnPointerUp(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				if (_isPointerDown)
				{
					// Press(false) is sent here only when released inside. A pointer that left
					// while down already got Press(false) from OnPointerExit.
					_isPointerDown = false;

					// If the pointer is released inside of the button.
					if (_isPointerInside)
					{
						Press(false);
					}
				}
			}
		}

		/// <summary>
		/// Used when a pointer enter the button.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnPointerEnter(PointerEventData eventData)
		{
			// Set before the interactable check, so inside/outside tracking stays correct even
			// while input is ignored.
			_isPointerInside = true;

			if (IsActive() && IsInteractable())
			{
				// A pointer could be down a pressed the button outside of the button and now
				// enter it.
				if (_isPointerDown)
				{
					Press(true);
				}
			}
		}

		/// <summary>
		/// Used when a pointer exit the button.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnPointerExit(PointerEventData eventData)
		{
			_isPointerInside = false;

			if (IsActive() && IsInteractable())
			{
				// A pointer could be down a pressed the button, then release it outside of
				// the button.
				if (_isPointerDown)
				{
					Press(false);
				}
			}
		}

		/// <summary>
		/// Used when a drag occurs.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnBeginDrag(PointerEventData eventData)
		{
			// The ScrollRect is found on the first drag event and cached. If none exists, the
			// lookup repeats on every drag event.
			if (_scrollRect == null)
			{
				_scrollRect = GetComponentInParent<ScrollRect>();
			}

			if (_scrollRect != null)
			{
				_scrollRect.OnBeginDrag(eventData);
			}
		}

		/// <summary>
		/// Used when a drag occurs.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnDrag(PointerEventData eventData)
		{
			if (_scrollRect == null)
			{
				_scrollRect = GetComponentInParent<ScrollRect>();
			}

			if (_scrollRect != null)
			{
				_scrollRect.OnDrag(eventData);
			}
		}

		/// <summary>
		/// Used when a drag end.
		/// </summary>
		/// <param name="eventData">Pointer event data.</param>
		public void OnEndDrag(PointerEventData eventData)
		{
			if (_scrollRect == null)
			{
				_scrollRect = GetComponentInParent<ScrollRect>();
			}

			if (_scrollRect != null)
			{
				_scrollRect.OnEndDrag(eventData);
			}
		}

		#endregion

		#region Conditions for interactable

		/// <summary>
		/// If the button is interactable.
		/// </summary>
		/// <returns>true if the button can be interactable.</returns>
		public virtual bool IsInteractable()
		{
			return _interactable && _canvasGroupAllowInteraction;
		}

		/// <summary>
		/// Called by Unity when a CanvasGroup changed.
		/// </summary>
		protected override void OnCanvasGroupChanged()
		{
			// Figure out if parent groups allow interaction
			_canvasGroupAllowInteraction = true;

			// Walks up the hierarchy and stops at the first level holding a non-interactable group
			// or one with ignoreParentGroups. All groups on that level are still checked.
			Transform t = transform;
			while (t != null)
			{
				// Fills the reused list instead of allocating a new array on every call.
				t.GetComponents<CanvasGroup>(_canvasGroupCache);
				bool shouldBreak = false;
				for (int i = 0; i < _canvasGroupCache.Count; i++)
				{
					// if the parent group does not allow interaction
					// we need to break
					if (!_canvasGroupCache[i].interactable)
					{
						_canvasGroupAllowInteraction = false;
						shouldBreak = true;
					}

					// if this is a 'fresh' group then break
					// as we should not consider parents
					if (_canvasGroupCache[i].ignoreParentGroups)
						shouldBreak = true;
				}
				if (shouldBreak)
					break;

				t = t.parent;
			}
		}

		#endregion

		#region HideInInspector subclasses

		[HideInInspector]
		public class ButtonClickedEvent : UnityEvent<int>
		{ }

		[HideInInspector]
		public class ButtonPressedEvent : UnityEvent<bool>
		{ }

		#endregion
	}
}
