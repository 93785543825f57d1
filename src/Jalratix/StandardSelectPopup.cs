/*
 * Two-button popup with title and content text. Its confirm and cancel clicks raise parameterless
 * signals, so subscribers learn which button was pressed but not which popup sent it.
 */
using Signal;

using UnityEngine;
using UnityEngine.UI;

namespace Jalratix
{
    public class StandardSelectPopup : AbstractAnimablePopupView
    {
        [SerializeField]
        private StandardButton _confirmationButton  = null;
        [SerializeField]
        private StandardButton _cancelButton        = null;
        [SerializeField]
        private Text _confirmationTitleText         = null;
        [SerializeField]
        private Text _confirmationContentText       = null;

        Signal.Signal _confirmationSignal  = new Signal.Signal();
        Signal.Signal _cancelSignal        = new Signal.Signal();

        public Signal.Signal confirmationSignal {
            get {
                return _confirmationSignal;
            }
        }

        public Signal.Signal cancelSignal {
            get {
                return _cancelSignal;
            }
        }

        /// <summary>
        /// Shares CONFIRMATION_POPUP_ID with StandardConfirmationPopup.
        /// </summary>
        public override int popupId {
            get {
                return AbstractPopupView.CONFIRMATION_POPUP_ID;
            }
        }

        public void SetTitle(string title) {
            _confirmationTitleText.text = title;
        }

        public void SetContent(string content) {
            _confirmationContentText.text = content;
        }

        /// <summary>
        /// Runs from the base Start hook, so both buttons must be assigned beforehand.
        /// </summary>
        public override void Initialize() {
            _confirmationButton.onClick.AddListener(ConfirmationClickHandler);
            _cancelButton.onClick.AddListener(CancelClickHandler);
        }

        /// <summary>
        /// The int passed by the click event is dropped.
        /// </summary>
        private void ConfirmationClickHandler(int a) {
            _confirmationSignal.Execute();
        }

        private void CancelClickHandler(int a) {
            _cancelSignal.Execute();
        }
    }
}
