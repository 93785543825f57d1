/*
 * Pause popup with resume, give-up and close buttons, reporting the player's choice through two
 * signals. Initialize wires the close button and gives each standard button a state with its
 * handler. Closing is reported as a resume, then the view is popped and the sequence stopped. Both
 * signals are disposed on hide.
 */
using Jalratix;
using Signal;
using System;
using UnityEngine;

namespace CyneTor.Type
{
    public class GamePausePopup : AbstractPopupView
    {
        [SerializeField] protected SF_StandardButton _resumeButton;
        [SerializeField] protected SF_StandardButton _giveUpButton;
        [SerializeField] private SF_BasicButton _closeButton;
        protected Signal<GamePausePopup> _onPressResume = new Signal<GamePausePopup>();
        protected Signal<GamePausePopup> _onPressGiveUp = new Signal<GamePausePopup>();


        public Signal<GamePausePopup> onPressResume
        {
            get { return _onPressResume; }
        }
        public Signal<GamePausePopup> onPressGiveUp
        {
            get { return _onPressGiveUp; }
        }


        public override void Initialize()
        {
            _closeButton.onClick.AddListener(ClosePopup);
            _resumeButton.InitButton();
            _giveUpButton.InitButton();
            // Each button's handler is registered for its state, and the button is then switched
            // into that state.
            _resumeButton.SetState(StandardButtonState.VALIDATION, OnResumeButtonPress);
            _giveUpButton.SetState(StandardButtonState.LEAVE, OnGiveUpButtonPress);
            _resumeButton.ChangeState(StandardButtonState.VALIDATION);
            _giveUpButton.ChangeState(StandardButtonState.LEAVE);
        }

        /// <summary>
        /// Raises onPressResume before popping the view, so closing and resuming send the same
        /// notification. Listeners run while this popup is still in the sequence.
        /// </summary>
        public void ClosePopup(int a)
        {
            OnResumeButtonPress(a);
            currentSequence.PopView();
            currentSequence.StopSequence();
        }

        /// <summary>
        /// Only the titles change; states and handlers set in Initialize stay as they are.
        /// </summary>
        public void setButtonNames(string resumeText, string abandonText)
        {
            _resumeButton.RefreshTitle(resumeText);
            _giveUpButton.RefreshTitle(abandonText);
        }

        public override void Hide()
        {
            // Both choice signals are disposed after the base hide runs, on every hide.
            base.Hide();
            _onPressResume.Dispose();
            _onPressGiveUp.Dispose();
        }



        /// <summary>
        /// The int from the button callback is ignored by both handlers.
        /// </summary>
        private void OnResumeButtonPress(int a)
        {
            _onPressResume.Execute(this);
        }

        private void OnGiveUpButtonPress(int a)
        {
            _onPressGiveUp.Execute(this);
        }
    }
}
