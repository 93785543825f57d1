/*
 * Central registry and scheduler for popups. Popup, background and overlay views register
 * themselves by id, and callers queue PopupSequence objects with PushSequence. The first push made
 * while nothing runs starts a coroutine that waits one frame, sorts the priority queue and starts
 * the top sequence. StartNextSequence switches overlays and runs the next sequence; with an empty
 * queue it clears the current sequence and hides the overlay. The singleton is created on demand
 * on its own persistent GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Signal;
using System;

namespace Jalratix
{
	public class PopupManager : MonoBehaviour
	{
		#region Private properties

		private Dictionary<int, AbstractPopupView> _popupIdToPopup = new Dictionary<int, AbstractPopupView>();
		private Dictionary<int, PopupBackgroundView> _backgroundIdToBackground = new Dictionary<int, PopupBackgroundView>();
		private Dictionary<int, PopupSequence> _sequenceIdToSequence = new Dictionary<int, PopupSequence>();
		private Dictionary<int, PopupOverlayView> _popupOverlayIdToPopupOverlay = new Dictionary<int, PopupOverlayView>();

		private PriorityQueue<PopupSequence> _popupSequences = new PriorityQueue<PopupSequence>();
		PopupSequence _currentSequence = null;

		private int _currentOverlayId = -1;

		#endregion

		#region Public properties

		private Signal<AbstractPopupView> _currentPopupChanged = new Signal<AbstractPopupView>();

		public Signal<AbstractPopupView> currentPopupChanged
		{
			get
			{
				return _currentPopupChanged;
			}
		}

		#endregion

		#region Singleton

		static private PopupManager _instance = null;
		static public PopupManager instance
		{
			get
			{
				if (_instance == null)
				{
					Debug.LogWarning("Jalratix is built with DEBUG");

					GameObject go = new GameObject();
					// DontDestroyOnLoad keeps the manager and all its registrations across scene
					// loads.
					DontDestroyOnLoad(go);
					go.name = "PopupManager";
					_instance = go.AddComponent<PopupManager>();
				}

				return _instance;
			}
		}

		#endregion

		#region Public methods

		public void RegisterPopupView(AbstractPopupView view)
		{
			// Registration writes through the indexer, so a second view with the same id replaces
			// the first instead of throwing.
			_popupIdToPopup[view.popupId] = view;
		}

		public void RegisterBackgroundView(PopupBackgroundView view)
		{
			_backgroundIdToBackground[view.backgroundId] = view;
		}

		public void RegisterPopupOverlayView(PopupOverlayView view)
		{
			_popupOverlayIdToPopupOverlay[view.overlayId] = view;
		}

		public void PushSequence(int sequenceId, int priority, int overlayId, int firstPopupId, 
			Action<AbstractPopupView> firstPopupShowStarted = null)
		{
			PopupSequence sequence;
			// If a sequence is already stored for sequenceId, it keeps its own priority and
			// overlay; only a non-null callback and the first popup id are updated.
			if (!_sequenceIdToSequence.TryGetValue(sequenceId, out sequence))
				sequence = new PopupSequence(priority, overlayId);
			if (firstPopupShowStarted != null)
				sequence.firstPopupShowStarted = firstPopupShowStarted;
			sequence.firstPopupId = firstPopupId;
			_popupSequences.Enqueue(sequence);

			// Only the push that makes the queue non-empty while no sequence runs starts the
			// coroutine. Later pushes wait until StartNextSequence, which
			// PopupSequence.StopSequence calls, dequeues them.
			if (_popupSequences.Count == 1 && _currentSequence == null)
				StartCoroutine(DequeueSequences());
		}

		IEnumerator DequeueSequences()
		{
			// Waiting one frame lets every push made in the same frame join the queue before
			// ForceSort, so they compete on priority instead of the first pusher winning.
			yield return null;
			_popupSequences.ForceSort();
			StartNextSequence();
		}

		public void StartNextSequence()
		{
			if (_popupSequences.Count > 0)
			{
				_currentSequence = _popupSequences.Dequeue();

				ShowCurrentOverlay();

				_currentSequence.StartSequence();
			}
			else
			{
				_currentSequence = null;
				HideCurrentOverlay();
			}
		}

		public void ShowCurrentOverlay()
		{
			// The old overlay is hidden only when the new sequence uses a different one. For
			// example, 2 then 2 changes nothing, and -1 then 3 only shows 3. A missing id is
			// logged, and the indexer lookup after it then throws KeyNotFoundException.
			if (_currentOverlayId >= 0 && _currentOverlayId != _currentSequence.overlayId)
			{	
				if (!_popupOverlayIdToPopupOverlay.ContainsKey(_currentOverlayId))
					UnityEngine.Debug.LogError("Can't find overlay id for Hide " + _currentOverlayId);
				_popupOverlayIdToPopupOverlay[_currentOverlayId].Hide();
			}
			
			if (_currentOverlayId != _currentSequence.overlayId)
			{
				if (!_popupOverlayIdToPopupOverlay.ContainsKey(_currentSequence.overlayId))
					UnityEngine.Debug.LogError("Can't find overlay id for Show " + _currentSequence.overlayId);
				_popupOverlayIdToPopupOverlay[_currentSequence.overlayId].Show();
			}
			
			_currentOverlayId = _currentSequence.overlayId;
		}

		public void HideCurrentOverlay()
		{
			if (_currentOverlayId >= 0)
			{
				if (!_popupOverlayIdToPopupOverlay.ContainsKey(_currentOverlayId))
					UnityEngine.Debug.LogError("Can't find overlay id for Hide at the sequence end" + _currentOverlayId);
				_popupOverlayIdToPopupOverlay[_currentOverlayId].Hide();
			}
			// -1 means no overlay is shown, which ShowCurrentOverlay treats as nothing to hide.
			_currentOverlayId = -1;
		}

		public void Skip()
		{
			// Between sequences this does nothing; otherwise the sequence skips only its top
			// popup.
			if (_currentSequence != null)
			{
				_currentSequence.Skip();
			}
		}

		public AbstractPopupView GetPopupView(int popupId)
		{
			// An unknown id is logged, and the indexer then throws KeyNotFoundException; the same
			// holds in GetBackgroundView.
			if (!_popupIdToPopup.ContainsKey(popupId))
				UnityEngine.Debug.LogError("PopupManager popupIdToPopup do not contain the key/popup_id " + popupId);
			return _popupIdToPopup[popupId];
		}

		public PopupBackgroundView GetBackgroundView(int backgroundId)
		{
			if (!_backgroundIdToBackground.ContainsKey(backgroundId))
				UnityEngine.Debug.LogError("PopupManager backgroundIdToBackground do not contain the key/background_id " + backgroundId);
			return _backgroundIdToBackground[backgroundId];
		}

		#endregion
	}
}
