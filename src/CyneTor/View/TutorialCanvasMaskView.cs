/*
 * Dims the screen and cuts holes over the hit zones of the tutorial element in focus. A new step's
 * info is stored first, and a null info clears the focus. A focus update then accepts the element
 * only if that info asks for a mask, sizes the holes and places them. LateUpdate moves the holes
 * every frame, so they follow the element as it moves.
 */
using System.Collections.Generic;
using Valmetec.View;
using CyneTor.Model;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.View
{
	/// <inheritdoc />
	/// <summary>
	/// Dims the screen around the element the current tutorial step waits for, when the step asks for a mask:
	/// one hole of the step's radius over each of the element's hit zones.
	/// </summary>
	public class TutorialCanvasMaskView : AbstractView
	{
		[SerializeField]
		private GameObject _mask;
		[SerializeField]
		private RectTransform _holePrefab;

		/// <summary>
		/// A pool of holes that only grows. Holes beyond the current count of hit zones are hidden,
		/// not destroyed.
		/// </summary>
		private List<RectTransform> _holes = new List<RectTransform>();

		private TutorialModel _tutorialModel;
		private TutorialInfoConfig _info;
		private TutorialElementView _focus;

		public override void Initialize()
		{
			_tutorialModel = GetModel<TutorialModel>();
			_tutorialModel.tutorialInfoUpdated.Bind(OnTutorialInfoUpdated);
			_tutorialModel.focusHitZoneUpdated.Bind(OnFocusHitZoneUpdated);

			_mask.SetActive(false);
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
				// Clearing the step's info also clears the focus, which hides the mask.
				OnFocusHitZoneUpdated(null);
			}
		}

		private void OnFocusHitZoneUpdated(TutorialElementView view)
		{
			// An element is kept only if the current info exists and has mask set; otherwise the
			// focus is null and the mask is hidden below.
			_focus = view != null && _info != null && _info.mask ? view : null;
			if (_focus != null)
			{
				// Creates holes under the mask until there is one for each hit zone.
				while (_holes.Count < _tutorialModel.focusHitZones.Count)
				{
					RectTransform hole = Instantiate(_holePrefab.gameObject).GetComponent<RectTransform>();
					hole.SetParent(_mask.transform);
					_holes.Add(hole);
				}
				for (int i = 0; i < _holes.Count; i++)
				{
					_holes[i].gameObject.SetActive(i < _tutorialModel.focusHitZones.Count);
					// Each hole is a square with a side of twice maskRadius: a radius of 50 gives
					// a 100 by 100 hole.
					_holes[i].sizeDelta = Vector2.one * _info.maskRadius * 2f;
				}
				Place();
			}
			_mask.SetActive(_focus != null);
		}

		/// <summary>
		/// Placing the holes again every frame keeps them on the element if it moves or scrolls.
		/// </summary>
		private void LateUpdate()
		{
			if (_focus != null)
			{
				Place();
			}
		}

		private void Place()
		{
			// Loops over the model's hit zones, for which the pool already holds a hole each.
			for (int i = 0; i < _tutorialModel.focusHitZones.Count; i++)
			{
				_holes[i].position = TutorialPointerView.GetScreenPosition(_focus, _tutorialModel.focusHitZones[i]);
			}
		}
	}
}
