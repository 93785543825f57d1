/*
 * Message popup with a title, a description and an optional single button. SetPopup shows or hides
 * that button according to displayButton. A button press raises onCloseButtonPressed and then
 * disposes that signal, and the popup does not pop its own view.
 */
using Jalratix;
using Signal;
using System;
using CyneTor.Tool;
using UnityEngine;
using CyneTor.Widget;

namespace CyneTor.Type 
{
	public class StandardInformativePopup : AbstractPopupView
	{
		[SerializeField]
		CustomText _title;
		[SerializeField]
		CustomText _description;
		[SerializeField]
		SF_StandardButton _validateButton;

		[SerializeField]
		CustomText _buttonValidationTitle;

		Signal.Signal _onCloseButtonPressed = new Signal.Signal();

		public StandardInformativePopup()
		{
		}

		public Signal.Signal onCloseButtonPressed 
		{
			get 
			{
				return _onCloseButtonPressed;
			}
		}

        public override void Initialize()
        {
            _validateButton.InitButton();
            _validateButton.SetState((int)StandardButtonState.ACTIVE, OnButtonPressed);
        }

        /// <summary>
        /// The button is hidden by default. When it is hidden, the label is left as it was from the
        /// previous call.
        /// </summary>
        public void SetPopup(string title, string description, bool displayButton = false, string validateButtonTitle = "")
		{
			_title.text = title;
			_description.text = description;
			
			if(displayButton)
			{
				_validateButton.gameObject.SetActive(true);
				_buttonValidationTitle.text = validateButtonTitle;
			}
			else
			{
				_validateButton.gameObject.SetActive(false);
			}

		}

		void OnButtonPressed(int value)
		{
			_onCloseButtonPressed.Execute();
			_onCloseButtonPressed.Dispose();
		}
	}
}
