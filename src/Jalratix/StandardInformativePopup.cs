/*
 * Single-button popup showing a title and content text; clicking the button raises
 * confirmationSignal with this popup as the argument.
 */
using Signal;

using UnityEngine;
using UnityEngine.UI;

namespace Jalratix
{
    public class StandardInformativePopup : AbstractAnimablePopupView
    {
        [SerializeField]
        private StandardButton _confirmationButton = null;
        [SerializeField]
        private Text _confirmationTitleText       = null;
        [SerializeField]
        private Text _confirmationContentText     = null;

        private Signal<StandardInformativePopup> _confirmationSignal = new Signal<StandardInformativePopup>();

        public Signal<StandardInformativePopup> confirmationSignal {
            get {
                return _confirmationSignal;
            }
        }

        /// <summary>
        /// Always reports INFORMATIVE_POPUP_ID, whatever value was assigned to popupId.
        /// </summary>
        public override int popupId {
            get {
                return AbstractPopupView.INFORMATIVE_POPUP_ID;
            }
        }

        /// <summary>
        /// Title and content are written straight into the assigned Text components.
        /// </summary>
        public void SetTitle(string title) {
            _confirmationTitleText.text = title;
        }

        public void SetContent(string content) {
            _confirmationContentText.text = content;
        }

        /// <summary>
        /// Hooked to StandardButton's click event, whose int argument the handler discards.
        /// </summary>
        public override void Initialize() {
            _confirmationButton.onClick.AddListener(ConfirmationClickHandler);
        }

        private void ConfirmationClickHandler(int a) {
            _confirmationSignal.Execute(this);
        }
    }
}
