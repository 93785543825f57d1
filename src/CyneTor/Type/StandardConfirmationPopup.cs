/*
 * Two-button confirmation popup. Initialize binds the validate and cancel callbacks and puts
 * validate straight into VALIDATED. SetPopup fills the title, the description and both button
 * labels. Each button pops the view and then raises confirmed or cancelled. Neither button stops
 * the sequence.
 */
using Jalratix;
using Signal;
using System;
using CyneTor.Tool;
using UnityEngine;
using CyneTor.Widget;

namespace CyneTor.Type 
{
	public class StandardConfirmationPopup : AbstractPopupView
	{
		[SerializeField]
		CustomText _title;
		[SerializeField]
		CustomText _description;
		[SerializeField]
		SF_StandardButton _validateButton;
		[SerializeField]
		SF_StandardButton _cancelButton;

		Signal.Signal _confirmed = new Signal.Signal();
		Signal.Signal _cancelled = new Signal.Signal();

		public StandardConfirmationPopup()
		{
		}

		public Signal.Signal confirmed
		{
			get
			{
				return _confirmed;
			}
		}

		public Signal.Signal cancelled 
		{
			get 
			{ 
				return _cancelled; 
			}
		}

		public override void Initialize()
		{
			_validateButton.InitButton();
			_validateButton.SetState((int)StandardButtonState.VALIDATED, Validate);
			_validateButton.ChangeState((int)StandardButtonState.VALIDATED);
			_cancelButton.InitButton();
			_cancelButton.SetState((int)StandardButtonState.ACTIVE, Cancel);
		}

		public void SetPopup(string title, string question, string validateKeyword, string cancelKeyword)
		{
			_title.text = title;
			_description.text = question;
			_validateButton.RefreshTitle(validateKeyword);
			_cancelButton.RefreshTitle(cancelKeyword);
		}

		void Validate(int value)
		{
			// The view is popped before the signal fires, so listeners run after this popup has
			// left the sequence.
			currentSequence.PopView();
			_confirmed.Execute();
		}

		void Cancel(int value)
		{
			currentSequence.PopView();
			_cancelled.Execute();
		}
	}
}
