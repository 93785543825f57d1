/*
 * Popup that raises onRefresh every time it is shown and can close itself. ClosePopup pops this
 * view and stops the current sequence before raising onClose, so onClose listeners run after the
 * sequence has been stopped.
 */
using Jalratix;
using Signal;
using UnityEngine;

namespace CyneTor.Type
{
    class ControlledByViewPopup : AbstractPopupView
    {
        [SerializeField] private SF_BasicButton _closeButton;
        protected Signal.Signal _onRefresh = new Signal.Signal();
        protected Signal.Signal _onClose = new Signal.Signal();

        public Signal.Signal onRefresh
        {
            get { return _onRefresh; }
        }

        public Signal.Signal onClose
        {
            get { return _onClose; }
        }

        public override void Initialize()
        {
            // The close button is optional; without it, ClosePopup has to be called from code.
            if (_closeButton != null)
            {
                _closeButton.onClick.AddListener(ClosePopup);
            }
        }

        public override void Show(PopupSequence sequence)
        {
            base.Show(sequence);
            onRefresh.Execute();
        }

        public override void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// The defaulted int lets this method serve as the button's int listener and also be called
        /// with no argument.
        /// </summary>
        public void ClosePopup(int a = 0)
        {
            currentSequence.PopView();
            currentSequence.StopSequence();
            onClose.Execute();
        }
    }
}
