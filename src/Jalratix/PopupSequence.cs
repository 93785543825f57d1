/*
 * One queued run of popups, with a priority and an overlay id, held as a stack whose top is the
 * visible popup. PushView swaps the top: it hides the current popup and shows the new one once the
 * old one's hideEnded fires, or shows it straight away when the stack is empty. StartSequence
 * pushes the first popup id set by PopupManager, and StopSequence clears the stack and lets the
 * manager start the next queued sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Jalratix
{
	public class PopupSequence : IPriorityElement
	{
		#region IPriorityElement implementation

		private int _priority = 0;

		public int priority
		{ 
			get 
			{
				return _priority;
			} 
		}

		#endregion

		#region Private items

		private Stack<AbstractPopupView> _sequence = new Stack<AbstractPopupView>();
		private int _overlayId = 0;
		private Action<AbstractPopupView> _firstPopupShowStarted = null;
		private int _firstPopupId = 0;

		#endregion

		#region Public properties

		public int overlayId
		{ 
			get
			{
				return _overlayId;
			} 
		}

		internal Action<AbstractPopupView> firstPopupShowStarted
		{ 
			set
			{
				_firstPopupShowStarted = value;
			} 
		}

		internal int firstPopupId
		{ 
			set
			{
				_firstPopupId = value;
			} 
		}

		#endregion

		#region Constructors

		public PopupSequence(int priority, int overlayId)
		{
			_priority = priority;
			_overlayId = overlayId;
		}

		#endregion

		#region Public methods

		public void PushView(int popupId, Action<AbstractPopupView> popupShowStarted)
		{
			AbstractPopupView popup = PopupManager.instance.GetPopupView(popupId);
			PopupBackgroundView background = PopupManager.instance.GetBackgroundView(popup.backgroundId);
			// Overwritten even with null, so a later StartSequence reuses whatever callback was
			// passed here last.
			_firstPopupShowStarted = popupShowStarted;

			if (_sequence.Count > 0)
			{
				// Popping before pushing means PushView never grows the stack past one entry. The
				// new popup becomes the top at once but is shown only after the old one finishes
				// hiding.
				AbstractPopupView currentPopup = _sequence.Pop();
				_sequence.Push(popup);

				currentPopup.hideEnded.Bind(PreviousPopupHidenHandler);
				currentPopup.Hide();
			}
			else
			{
				_sequence.Push(popup);
				PreviousPopupHidenHandler(null);
			}
		}

		public AbstractPopupView PopView()
		{
			if (_sequence.Count == 0)
				return null;

			AbstractPopupView popup = _sequence.Pop();
			// Hides the popup without showing another one; what follows is left to the caller.
			popup.Hide();

			return popup;
		}

		private void PreviousPopupHidenHandler(AbstractPopupView previousPopup)
		{
			if (_sequence.Count > 0)
			{
				_sequence.Peek().Dispose();
				if (_firstPopupShowStarted != null)
					_sequence.Peek().showStarted.Bind(_firstPopupShowStarted);
				_sequence.Peek().Show(this);
			}
		}

		internal void StartSequence()
		{
			PushView(_firstPopupId, _firstPopupShowStarted);
		}

		public void StopSequence()
		{
			_sequence.Clear();
			PopupManager.instance.StartNextSequence();
		}

		internal void Skip()
		{
			if (_sequence.Count > 0)
				_sequence.Peek().Skip();
		}

		#endregion
	}
}
