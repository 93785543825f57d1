/*
 * Confirmation popup with title and content text and with confirm and cancel buttons. Each button
 * click raises its own signal, carrying this popup.
 */
using Signal;

using UnityEngine;
using UnityEngine.UI;

namespace Jalratix
{
    public class StandardConfirmationPopup : AbstractAnimablePopupView
    {
        [SerializeField]
        private AbstractButton _confirmationButton = null;
        [SerializeField]
        private AbstractButton _cancelButton = null;
        [SerializeField]
        private Text _confirmationTitleText = null;
        [SerializeField]
        private Text _confirmationContentText = null;

        private Signal<StandardConfirmationPopup> _confirmationSignal = new Signal<StandardConfirmationPopup>();
        private Signal<StandardConfirmationPopup> _cancelSignal = new Signal<StandardConfirmationPopup>();

        public Signal<StandardConfirmationPopup> confirmationSignal {
            get {
                return _confirmationSignal;
            }
        }

        public Signal<StandardConfirmationPopup> cancelSignal {
            get {
                return _cancelSignal;
            }
        }

        /// <summary>
        /// Always reports CONFIRMATION_POPUP_ID. The inherited setter still stores into _popupId,
        /// but this getter ignores it.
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
        /// AbstractPopupView.Start calls this hook after registering the view. Both buttons must be
        /// assigned in the Inspector by then, because they are dereferenced here.
        /// </summary>
        public override void Initialize() {
            _confirmationButton.onClick.AddListener(ConfirmationClickHandler);
            _cancelButton.onClick.AddListener(CancelClickHanler);
        }

        /// <summary>
        /// The button's int argument is ignored; subscribers receive only this popup.
        /// </summary>
        private void ConfirmationClickHandler(int a) {
            _confirmationSignal.Execute(this);
        }

        private void CancelClickHanler(int a) {
            _cancelSignal.Execute(this);
        }
    }
}
