/*
 * Runs the first-launch popup flow. In the FIRST_TIME_LAUNCH state it shows its root and pushes a
 * popup sequence. The first popup started is kept as _GDPRPopup. Closing it replaces it in the
 * same sequence with a download warning popup. Confirming the warning ends the sequence, asks for
 * network initialization and switches the state to NETWORK_CONNECTION. Any other state hides the
 * root.
 */
using Jalratix;
using RenleTia;
using Valmetec.Event;
using Valmetec.View;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using CyneTor.Enum;
using CyneTor.Event;
using CyneTor.Model;
using CyneTor.Type;
using CyneTor.Type.Enum;
using UnityEngine;
using StandardInformativePopup = CyneTor.Type.StandardInformativePopup;

namespace CyneTor.View
{
    public class FirstTimeLaunchView : AbstractView
    {
        #region Constant definition

        private const string DOWNLOAD_WARNING_TITLE = "WARNING";
        private const string DOWNLOAD_WARNING_CONFIRM = "CONFIRM";
        private const string DOWNLOAD_WARNING_DESCRIPTION = "CyneTor needs to download an additional 188Mb.\n\nPlease check you are connected to a Wifi network in order not to incur significant data charges";
        #endregion

        #region Inspector Fields
        [SerializeField]
        private GameObject _root;


        #endregion

        #region Private Fields

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private StandardInformativePopup _standardInformativePopup;
        private ControlledByViewPopup _GDPRPopup;

        #endregion

        #region Public methods
        public override void Initialize()
        {
            _applicationStateHistoryModel = GetModel<ApplicationStateHistoryModel>();


            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            // Binding and the first call happen in Initialize here, so the current state is
            // applied immediately.
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        #endregion

        #region Event handlers

        private void ApplicationStateChangedHandler(int stateId)
        {
            if (stateId == (int)(ApplicationStateEnum.FIRST_TIME_LAUNCH))
            {
                _root.SetActive(true);
                // The final callback receives the popup the sequence starts with.
                PopupManager.instance.PushSequence(14, 3, 1, 21, OnGDPRPopupStarted);
            }
            else
            {
                _root.SetActive(false);
            }
        }

        private void OnGDPRPopupStarted(AbstractPopupView popup)
        {
            // The cast throws InvalidCastException if the started popup is not a
            // ControlledByViewPopup.
            _GDPRPopup = (ControlledByViewPopup)popup;
            _GDPRPopup.onClose.Bind(GDPRPopupClosedHandler);
        }

        private void GDPRPopupClosedHandler()
        {
            // The consent view is popped and its onClose listeners disposed before the warning
            // view is pushed into the same sequence, so this handler cannot run again.
            _GDPRPopup.currentSequence.PopView();
            _GDPRPopup.onClose.Dispose();
            _GDPRPopup.currentSequence.PushView(20, OnDownloadDataWarningPopupShown);
        }

        private void OnDownloadDataWarningPopupShown(AbstractPopupView popup)
        {
            // Same cast rule: the pushed view must be a StandardInformativePopup.
            _standardInformativePopup = (StandardInformativePopup)popup;
            _standardInformativePopup.SetPopup(DOWNLOAD_WARNING_TITLE, DOWNLOAD_WARNING_DESCRIPTION, true, DOWNLOAD_WARNING_CONFIRM);
            _standardInformativePopup.onCloseButtonPressed.Bind(OnDownloadDateWArningPopupHideEndedHandler);
        }
        private void OnDownloadDateWArningPopupHideEndedHandler()
        {
            _standardInformativePopup.currentSequence.PopView();
            // The sequence is stopped before network initialization is requested and before the
            // state changes to NETWORK_CONNECTION, in that order.
            _standardInformativePopup.currentSequence.StopSequence();
            Dispatcher.Dispatch(new InitializationEvent(InitializationEvent.INIT_NETWORK));
            Dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, (int)ApplicationStateEnum.NETWORK_CONNECTION));
        }




        #endregion
    }
}
