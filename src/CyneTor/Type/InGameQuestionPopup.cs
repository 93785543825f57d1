/*
 * Rating popup that shows a title and a question and enables its validate button only after a
 * rating is picked on the widget. Initialize binds the buttons and the widget's click signal once.
 * SetPopup fills the texts, and each Show resets the button state, halos, selection and result.
 * The first rating click hides the halos and switches validate to VALIDATED. Pressing validate
 * while it is DISABLED only plays the stars' unselected feedback. Validate and cancel close the
 * popup the same way, by popping the view and stopping the sequence, and the last picked rating
 * stays readable through result.
 */
using Jalratix;
using Signal;
using System;
using CyneTor.Tool;
using UnityEngine;
using CyneTor.Widget;
using UnityEngine.UI;
using CyneTor.Helper;

namespace CyneTor.Type 
{
	public class InGameQuestionPopup : AbstractPopupView
	{
		[SerializeField]
		CustomText _title;
		[SerializeField]
		CustomText _question;
		[SerializeField]
		CustomText _stronglyDisagree;
		[SerializeField]
		CustomText _stronglyAgree;
		[SerializeField]
		SF_StandardButton _validateButton;
		[SerializeField]
		SF_StandardButton _cancelButton;
		[SerializeField]
		SF_RatingWidget _ratingWidget;

		/// <summary>
		/// Set on the first rating click after each Show, so the halos are hidden and the validate
		/// button is switched only once; later clicks just update _result.
		/// </summary>
		bool _hasBeenSelected = false;
		int _result;
		public int result
		{			
			get{return _result; }
		}

		public InGameQuestionPopup()
		{
		}

		public override void Initialize()
		{
			_validateButton.InitButton();
			// In the DISABLED state a press does not close anything; it only prompts the player
			// through the rating widget's unselected feedback.
			_validateButton.SetState((int)StandardButtonState.DISABLED, HightLightStars);
			_validateButton.SetState((int)StandardButtonState.VALIDATED, ValidateRating);
			_cancelButton.InitButton();
			_cancelButton.SetState((int)StandardButtonState.ACTIVE, CancelRating);
			_ratingWidget.Init();
			_ratingWidget.onRatingClicked.Bind(RatingSelectedHandler);
			_stronglyDisagree.color = CustomColorHelper.DISABLE_GREY;
			_stronglyAgree.color = CustomColorHelper.DISABLE_GREY;
		}

		public override void Show(PopupSequence sequence)
		{
			base.Show(sequence);
			_validateButton.ChangeState((int)StandardButtonState.DISABLED);
			_ratingWidget.DisplayHalos(true);
			// Selection, result and flag are reset together, so a rating picked during an earlier
			// display is neither shown nor reported.
			_ratingWidget.SetSelection(0);
			_result = 0;
			_hasBeenSelected = false;
		}

		public override void Hide()
		{
			base.Hide();

			_ratingWidget.DisplayHalos(false);
		}

		public void SetPopup(string title, string question, string validateKeyword, string cancelKeyword)
		{
			_title.text = title;
			_question.text = question;
			_validateButton.RefreshTitle(validateKeyword);
			_cancelButton.RefreshTitle(cancelKeyword);
		}

		void RatingSelectedHandler(int ratingSelected)
		{
			_result = ratingSelected;
			if (!_hasBeenSelected)
			{
				_ratingWidget.DisplayHalos(false);
				_hasBeenSelected = true;
				_validateButton.ChangeState((int)StandardButtonState.VALIDATED);
			}
		}

		void HightLightStars(int value)
		{
			_ratingWidget.PlayUnselectedFeedback();
		}


		/// <summary>
		/// Validation takes the same closing path as cancel; the rating is already stored in
		/// _result by the click handler.
		/// </summary>
		void ValidateRating(int value)
		{
			CancelRating(0);
		}

		void CancelRating(int value)
		{
			currentSequence.PopView();
			currentSequence.StopSequence();
		}
	}
}
