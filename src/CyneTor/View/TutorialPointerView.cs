using Valmetec.View;
using CyneTor.Model;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.View
{
	/// <inheritdoc />
	/// <summary>
	/// Points at the element the current tutorial step waits for, when the step asks for a pointer.
	/// </summary>
	public class TutorialPointerView : AbstractView
	{
		[SerializeField]
		private RectTransform _pointer;

		private TutorialModel _tutorialModel;
		private TutorialInfoConfig _info;
		private TutorialElementView _focus;

		public override void Initialize()
		{
			_tutorialModel = GetModel<TutorialModel>();
			_tutorialModel.tutorialInfoUpdated.Bind(OnTutorialInfoUpdated);
			_tutorialModel.focusHitZoneUpdated.Bind(OnFocusHitZoneUpdated);

			_pointer.gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			if (_tutorialModel != null)
			{
				if (_tutorialModel.tutorialInfoUpdated.HasCallback(OnTutorialInfoUpdated))
				{
					_tutorialModel.tutorialInfoUpdated.Unbind(OnTutorialInfoUpdated);
				}
				if (_tutorialModel.focusHitZoneUpdated.HasCallback(OnFocusHitZoneUpdated))
				{
					_tutorialModel.focusHitZoneUpdated.Unbind(OnFocusHitZoneUpdated);
				}
			}
		}

		private void OnTutorialInfoUpdated(TutorialInfoConfig info)
		{
			_info = info;
			if (info == null)
			{
				OnFocusHitZoneUpdated(null);
			}
		}

		private void OnFocusHitZoneUpdated(TutorialElementView view)
		{
			// Needs at least one hit zone, because the pointer sits on the first one.
			_focus = view != null && _info != null && _info.pointer && view.hitZones.Count > 0 ? view : null;
			if (_focus != null)
			{
				// Uniform scale: a pointerScale of 1.5 gives (1.5, 1.5, 1.5).
				_pointer.localScale = Vector3.one * _info.pointerScale;
				Place();
			}
			_pointer.gameObject.SetActive(_focus != null);
		}

		private void LateUpdate()
		{
			if (_focus != null)
			{
				// Placed again every frame so the pointer follows an element that moves.
				Place();
			}
		}

		private void Place()
		{
			// Only the first hit zone is used; the mask view covers all of them.
			_pointer.position = GetScreenPosition(_focus, _focus.hitZones[0]);
		}

		/// <summary>
		/// The screen position of a hit zone: a zone on an overlay canvas is already in screen space.
		/// </summary>
		public static Vector3 GetScreenPosition(TutorialElementView view, RectTransform zone)
		{
			// Zones on an overlay canvas are already in screen pixels. With no main camera, the
			// world position is returned as is.
			if (view.canvasRenderMode == RenderMode.ScreenSpaceOverlay || Camera.main == null)
			{
				return zone.position;
			}
			return Camera.main.WorldToScreenPoint(zone.position);
		}
	}
}
