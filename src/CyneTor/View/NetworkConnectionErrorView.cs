/*
 * Turns network service signals into an informative popup and a follow-up action. Each error
 * handler records the state, title, content and button label in fields, sets the UI model's
 * in-game loading flag, and pushes a popup sequence; OnPopupStarted then fills the popup from
 * those fields. Closing the popup, by its button or when the connection comes back, resends after
 * a lost connection or restarts into the hub scene after a desync or network error. It then resets
 * the state to CONNECTION_OK. Both denied-request signals lead to the desync popup.
 */
using RenleTia;
using Valmetec.Network;
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.UnityComponent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Valmetec.View;
using UnityEngine;

using Jalratix;
using StandardInformativePopup = CyneTor.Type.StandardInformativePopup;

namespace CyneTor.View
{
    public class NetworkConnectionErrorView : AbstractView
    {
        private static readonly string NETWORK_ERROR_TITLE = "Network error";
        private static readonly string LOW_CONNECTION_TITLE = "Weak Internet signal";
        private static readonly string CONNECTION_LOST_TITLE = "Connection lost";
        private static readonly string DESYNC_TITLE = "Game desynchronization";

        private static readonly string CONNECTION_LOST_CONTENT = "Please check your connection and try again.";
        private static readonly string DESYNC_CONTENT = "An error has occured. Please restart the game or join us on Discord to get more info.";
        
        private static readonly string DESYNC_BUTTON_TITLE = "RESTART";
        private static readonly string CONNECTION_LOST_BUTTON_TITLE = "RETRY";
        
        /// <summary>
        /// Set by whichever handler fired last and read later by OnPopupStarted and ClosePopup, so
        /// both act on the most recent error.
        /// </summary>
        private NetworkConnectionErrorEnum _state;
        private string _title;
        private string _content;
        private string _buttonTitle = string.Empty;
        private NetworkService _networkService;
		private UIModel _uiModel;
        private StandardInformativePopup _standardInformativePopup;

        public NetworkConnectionErrorView()
        {
            
        }

        public override void Initialize()
        {
			_uiModel = GetModel<UIModel>(this);
			
            _networkService = GetService<NetworkService>(this);
            _networkService.networkError.Bind(OnNetworkError);
			_networkService.connectionLost.Bind(OnConnectionLost);
			_networkService.lowConnection.Bind(OnLowConnection);
            _networkService.connectionBack.Bind(OnConnectionBack);
			_networkService.pullDenied.Bind(OnRequestDenied);
			_networkService.activityDenied.Bind(OnRequestDenied);
        }

		private void OnNetworkError(bool obj)
		{
			_state = NetworkConnectionErrorEnum.NETWORK_ERROR;
			_title = NETWORK_ERROR_TITLE;
            _buttonTitle = CONNECTION_LOST_BUTTON_TITLE;
			_uiModel.isInGameLoadingDisplayed = false;
            PopupManager.instance.PushSequence(
                8,
                3, 
                1, 
                20,
                OnPopupStarted
            );
		}

		private void OnLowConnection(bool obj)
		{
			_state = NetworkConnectionErrorEnum.LOW_CONNECTION;
			_title = LOW_CONNECTION_TITLE;
			// Only the low-connection case turns the in-game loading flag on; the other error
			// handlers and OnConnectionBack turn it off.
			_uiModel.isInGameLoadingDisplayed = true;
            PopupManager.instance.PushSequence(
                8,
                3, 
                1, 
                20,
                OnPopupStarted
            );
		}

		private void OnConnectionLost(bool obj)
		{
			_state = NetworkConnectionErrorEnum.CONNECTION_LOST;
			_title = CONNECTION_LOST_TITLE;
			_content = CONNECTION_LOST_CONTENT;
            _buttonTitle = CONNECTION_LOST_BUTTON_TITLE;
			_uiModel.isInGameLoadingDisplayed = false;
            PopupManager.instance.PushSequence(
                8,
                3, 
                1, 
                20,
                OnPopupStarted
            );
		}

        private void OnConnectionBack(bool obj)
		{
            _buttonTitle = DESYNC_BUTTON_TITLE;
			_uiModel.isInGameLoadingDisplayed = false;
            // Closes any open error popup through the same path as its button, so the resend or
            // restart for the recorded state still runs.
            ClosePopup();
		}

		private void OnRequestDenied(bool obj)
		{
			_state = NetworkConnectionErrorEnum.CONNECTION_DESYNC;
			_title = DESYNC_TITLE;
			_content = DESYNC_CONTENT;
            _buttonTitle = DESYNC_BUTTON_TITLE;
			_uiModel.isInGameLoadingDisplayed = false;
			
            PopupManager.instance.PushSequence(
                8,
                3, 
                1, 
                20,
                OnPopupStarted
            );
		}

        private void OnPopupStarted(AbstractPopupView popup)
        {
            _standardInformativePopup = (StandardInformativePopup)popup;
            // The third argument is true for network error, connection lost and desync, and false
            // for low connection. The cast throws if the sequence started a popup of another type.
            _standardInformativePopup.SetPopup(_title, _content, _state == NetworkConnectionErrorEnum.NETWORK_ERROR || _state == NetworkConnectionErrorEnum.CONNECTION_LOST || _state == NetworkConnectionErrorEnum.CONNECTION_DESYNC, _buttonTitle);
            _standardInformativePopup.onCloseButtonPressed.Bind(ClosePopup);
        }

        private void ClosePopup()
        {
            // Returns when no popup has started yet, for example when the connection comes back
            // before any error popup was shown.
            if(_standardInformativePopup == null)
            {
                return;
            }

            if(_state == NetworkConnectionErrorEnum.CONNECTION_LOST)
            {
                _networkService.Resend();
            }

            if(_state == NetworkConnectionErrorEnum.CONNECTION_DESYNC || _state == NetworkConnectionErrorEnum.NETWORK_ERROR)
            {
                // The restart runs as a coroutine on this view, so the popup is popped and the
                // state reset before the scene reloads.
                StartCoroutine(WaitAndRestart());
            }

            _standardInformativePopup.currentSequence.PopView();
            _standardInformativePopup.currentSequence.StopSequence();
            _state = NetworkConnectionErrorEnum.CONNECTION_OK;
        }

        private IEnumerator WaitAndRestart()
        {
            float duration = 2.0f;

            // Counts frame deltas down from two seconds, yielding until the end of each frame,
            // then loads the hub scene.
            while(duration > 0)
            {
                duration -=  Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }

            _uiModel.isInGameLoadingDisplayed = false;
            SceneManager.LoadScene(SceneHelper.HUB_CONTEXT);
        }

        public void Dispose()
        {

        }
    }
}
