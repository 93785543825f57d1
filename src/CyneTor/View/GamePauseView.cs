/*
 * Pauses the battle from a pause button, or when the app loses focus or is suspended, and shows a
 * popup offering resume or give up. The button is interactable only while the battle runs;
 * pressing it pauses through BattlePauseService and pushes the popup. The focus and pause
 * callbacks share _isPausedOrUnfocused, so each transition acts once, and _isPopupDiplayed stops a
 * second popup from stacking. Resume restarts the battle after the popup finishes hiding; give up
 * resumes it at once and dispatches a GamePauseEvent.
 */
using Jalratix;
using ValmetecLang.Model;
using ValmetecLang.Service;
using RenleTia;
using Valmetec.Event;
using Signal;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.UnityComponent;
using Valmetec.Model;
using Valmetec.View;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace CyneTor.View
{
    public class GamePauseView : AbstractView
    {
        private SF_StateButton _gamePauseButton;

        private BattleModel _battleModel;

        private BattlePauseService _battlePauseService;

        private LangService _langService;

        /// <summary>
        /// Shared by OnApplicationFocus and OnApplicationPause: true while the app is either
        /// unfocused or paused.
        /// </summary>
        private bool _isPausedOrUnfocused = false;

        private PlayerModel _playerModel;

        /// <summary>
        /// Set when the popup is pushed and cleared on resume or give up;
        /// ChangeApplicationPauseState does nothing while it is true.
        /// </summary>
        private bool _isPopupDiplayed = false;


        public GamePauseView()
        {

        }


        public override void Initialize()
        {
            _playerModel = WaitModel<PlayerModel>();
            _battleModel = WaitModel<BattleModel>();
            _battlePauseService = GetService<BattlePauseService>(this);
            _langService = GetService<LangService>(this);
            LangModel langModel = WaitModel<LangModel>();
        }


        public override void InitializationComplete()
        {
            _gamePauseButton = GetComponent<SF_StateButton>();

            _battleModel.battleStateChanged.Bind(BattleStateChangedHandler);

            // Registers the button's single state 0; its handler ignores the state argument.
            _gamePauseButton.AddState(new SF_State(0), PauseApplicationHandler);
        }


        private void BattleStateChangedHandler(BattleStateEnum battleState)
        {
        	_gamePauseButton.interactable = battleState == BattleStateEnum.BATTLE_RUNNING;
        }


        private void PauseApplicationHandler(int a)
        {
            _battlePauseService.PauseBattle();
            PushGamePausePopup();
        }


        private void PushGamePausePopup()
        {
            PopupManager.instance.PushSequence(3, 4, 0, 4, OnGamePausePopupStarted);
            _isPopupDiplayed = true;
        }


        private void OnGamePausePopupStarted(AbstractPopupView popup)
        {
            GamePausePopup gamePausePopup = (GamePausePopup)popup;
            // Button labels come from the "UI/Generic" text file and are upper-cased. The cast
            // throws if the sequence started a popup of another type.
            gamePausePopup.setButtonNames(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "RESUME_BATTLE").ToUpper(), _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "ABANDON").ToUpper());
            gamePausePopup.onPressGiveUp.Bind(OnPressGiveUp);
            gamePausePopup.onPressResume.Bind(OnPressResume);
        }

        private void OnPressResume(GamePausePopup popup)
        {
            // Resume waits for hideEnded, so the battle restarts only after the popup's hide
            // finishes.
            popup.hideEnded.Bind(PopupHiddenAfterResume);
            popup.Hide();
        }


        private void PopupHiddenAfterResume(AbstractPopupView popup)
        {
            popup.currentSequence.StopSequence();
            _battlePauseService.ResumeBattle();
            _isPopupDiplayed = false;
        }


        private void OnPressGiveUp(AbstractPopupView popup)
        {
            popup.Hide();
            popup.currentSequence.StopSequence();
            _isPopupDiplayed = false;
            _battlePauseService.ResumeBattle();
            Dispatcher.Dispatch(new GamePauseEvent(GamePauseEvent.GIVE_UP_EVENT));
        }


        private void OnApplicationFocus(bool hasFocus)
        {
            // Acts only when hasFocus equals the flag: losing focus while the flag is false, or
            // regaining focus while it is true. Example: losing focus sets the flag to true and
            // pauses; a following OnApplicationPause(true) then sees an equal value and returns.
            if(hasFocus != _isPausedOrUnfocused)
            {
                return;
            }
            else
            {
                _isPausedOrUnfocused = !hasFocus;
                ChangeApplicationPauseState(!hasFocus);
            }
        }


        private void OnApplicationPause(bool isPaused)
        {
            if(isPaused == _isPausedOrUnfocused)
            {
                return;
            }
            else
            {
                _isPausedOrUnfocused = isPaused;
                ChangeApplicationPauseState(isPaused);
            }
        }


        private void ChangeApplicationPauseState(bool isPaused)
        {
            // Skipped while a tutorial is active or the pause popup is already showing, so
            // returning to the app does not push a second popup.
            if(_battleModel == null ||
            _battlePauseService == null ||
            _playerModel != null && _playerModel.currentTutorial != null ||
            _isPopupDiplayed
            )
            {
                return;
            }

            if(!isPaused)
            {
                // On return during a running battle, the battle stays paused and the popup asks
                // the player to resume; in any other state the battle resumes directly.
                if(_battleModel.battleState == BattleStateEnum.BATTLE_RUNNING)
                {
                    PushGamePausePopup();
                }
                else
                {
                    _battlePauseService.ResumeBattle();
                }
            }
            else
            {
                _battlePauseService.PauseBattle();
            }
        }
    }
}
