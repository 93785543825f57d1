/*
 * Drives the settings screen. Initialize collects the models and services, and
 * InitializationComplete wires two tabs, two copy buttons, a contact-support button and a
 * privacy-settings button. It then follows application state so the root is visible only in the
 * SETTINGS state. Switching tabs refreshes the player-ID and DNA-ID labels, and their text is what
 * the copy buttons and the support mail later read. The privacy button pushes a popup sequence,
 * and once that popup opens a close handler is attached that stops the sequence.
 */
using UnityEngine;
using CyneTor.Helper;
using CyneTor.Model;
using Jalratix;
using ValmetecLang.Service;
using System.Text;
using CyneTor.Service;
using CyneTor.Type;
using CyneTor.Tool;
using CyneTor.Widget;
using ValmetecHistory.Model;
using RenleTia;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
	public class SettingsView : Valmetec.View.AbstractView
	{
        [SerializeField]
		private TabPanelWidget _tabPanelWidget;
        [SerializeField]
		private SF_StandardButton _privacySettingsButton;
        [SerializeField]
		private SF_StandardButton _contactSupportButton;
        [SerializeField]
		private CustomText _guidValue;
        [SerializeField]
		private SF_StandardIconButton _guidCopyButton;
        [SerializeField]
		private CustomText _dnaidValue;
        [SerializeField]
		private SF_StandardIconButton _dnaidCopyButton;

        [SerializeField]
        private GameObject _root;
        [SerializeField]
        private GameObject _generalTabParent;
        [SerializeField]
        private GameObject _contactTabParent;

		private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private ApplicationModel _applicationModel;
		private PlayerModel _playerModel;
		private LangService _langService;
		private TrackingService _trackingService;
        private ControlledByViewPopup _controlledByViewPopup;

        private static readonly string MAIL_TO_URL = "mailto:support@studio.example";
        /// <summary>
        /// The subject and body are query-string fragments appended after MAIL_TO_URL. Their
        /// angle-bracket tokens are placeholders replaced in OnContactSupportClicked, and each
        /// &lt;br&gt; becomes an encoded line break.
        /// </summary>
        private static readonly string MAIL_SUBJECT_PREFIX = "?subject=Support needed for player <playerID>";
        private static readonly string MAIL_DEFAULT_TEXT = "&body=Player ID: <playerID><br>DNA ID: <dnaid><br>Device: <device><br>OS version: <os><br>Build version: <build>";

        public SettingsView()
		{

		}

		public override void Initialize()
		{
			_applicationStateHistoryModel = this.GetModel<ApplicationStateHistoryModel>();
            _applicationModel = this.GetModel<ApplicationModel>();
            _playerModel = WaitModel<PlayerModel>();
            _langService = this.GetService<LangService>();
            _trackingService = this.GetService<TrackingService>();
            WaitModel<ValmetecLang.Model.LangModel>();
		}
		
		public override void InitializationComplete()
		{
			_tabPanelWidget.InitTabs();
            // Both tabs are registered with a null callback; switching is observed through
            // onTabSwitched instead.
            _tabPanelWidget.SetTab(0, null);
            _tabPanelWidget.SetTab(1, null);

            // TabSwitched is the only caller of RefreshAll, so the ID labels are filled from the
            // models only when this signal fires.
            _tabPanelWidget.onTabSwitched.Bind(TabSwitched);

            _guidCopyButton.InitButton();
            // The state callback ignores its int argument; index 0 tells OnCopyButtonClicked to
            // copy the player ID label.
            _guidCopyButton.SetState(0, (int a) => { OnCopyButtonClicked(0); });
            _guidCopyButton.RefreshIconColor(CustomColorHelper.PUR_BLACK);

            _dnaidCopyButton.InitButton();
            _dnaidCopyButton.SetState(0, (int a) => { OnCopyButtonClicked(1); });
            _dnaidCopyButton.RefreshIconColor(CustomColorHelper.PUR_BLACK);

            _contactSupportButton.InitButton();
            _contactSupportButton.SetState(0, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "CONTACT_SUPPORT").ToUpper(), OnContactSupportClicked);
            
            _privacySettingsButton.InitButton();
            _privacySettingsButton.SetState(0, _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "PRIVACY_SETTINGS").ToUpper(), OnPrivacySettingsClicked);

			_applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
			// The bind only catches later changes, so the current state is applied once here to
			// set the root's visibility immediately.
			ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
		}

		private void ApplicationStateChangedHandler(int state)
		{
			if(state == (int)ApplicationStateEnum.SETTINGS)
			{
				_root.SetActive(true);
			}
			else
			{
				_root.SetActive(false);
			}
		}

        private void TabSwitched(int tabNumber)
        {
            // Only tab 0 shows the general parent and only tab 1 shows the contact parent. Any
            // other number hides both.
            _generalTabParent.SetActive(tabNumber == 0);
            _contactTabParent.SetActive(tabNumber == 1);
            RefreshAll();
        }

        private void OnContactSupportClicked(int a)
        {
            StringBuilder mailSubjectStringBuilder = new StringBuilder(MAIL_SUBJECT_PREFIX);
            StringBuilder mailDefaultTextStringBuilder = new StringBuilder(MAIL_DEFAULT_TEXT);

            // A raw '#' in a mailto URL would start a fragment and cut off the rest of the query,
            // so it is percent-encoded. For example, "AB#12" becomes "AB%2312".
            string guid = _guidValue.text.Replace("#", "%23");
            mailSubjectStringBuilder.Replace("<playerID>", guid);
            mailDefaultTextStringBuilder.Replace("<playerID>", guid);
            mailDefaultTextStringBuilder.Replace("<dnaid>", _dnaidValue.text);
            mailDefaultTextStringBuilder.Replace("<device>", _applicationModel.hardware);
            mailDefaultTextStringBuilder.Replace("<os>", _applicationModel.osVersion);
            mailDefaultTextStringBuilder.Replace("<build>", _applicationModel.buildversion);
            // This replacement runs after the values are inserted, turning the template's line
            // markers into encoded CR LF pairs inside the body.
            mailDefaultTextStringBuilder.Replace("<br>", "%0D%0A");

            // The result is the address, followed by "?subject=…", followed by "&body=…", and the
            // OS opens it in the mail handler.
            string url = MAIL_TO_URL + mailSubjectStringBuilder.ToString() + mailDefaultTextStringBuilder.ToString();
            Application.OpenURL(url);
        }

        private void OnPrivacySettingsClicked(int a)
        {
            // OnPrivacySettingsPopupOpenned receives the popup once the sequence opens it.
            PopupManager.instance.PushSequence(15, 3, 1, 21, OnPrivacySettingsPopupOpenned);
        }

        private void OnPrivacySettingsPopupOpenned(AbstractPopupView popup)
        {
            // The cast throws if the opened popup is not a ControlledByViewPopup. The popup is
            // kept in a field because the close handler needs its sequence.
            _controlledByViewPopup = (ControlledByViewPopup)popup;

            // Unbinding before binding keeps a single close subscription if the same popup
            // instance is opened again.
            if (_controlledByViewPopup.onClose.HasCallback(OnPrivacySettingsPopupClosed))
                _controlledByViewPopup.onClose.Unbind(OnPrivacySettingsPopupClosed);

            _controlledByViewPopup.onClose.Bind(OnPrivacySettingsPopupClosed);
        }

        private void OnPrivacySettingsPopupClosed()
        {
            // Closing the popup stops the whole sequence it belongs to, not only this popup.
            _controlledByViewPopup.currentSequence.StopSequence();
        }

        private void RefreshAll()
        {
            // These label texts are the source for both the copy buttons and the support mail.
            _guidValue.text = _playerModel.playerUniqueName;

            _dnaidValue.text = _trackingService.dnaProfileID;
        }

        private void OnCopyButtonClicked(int buttonClicked)
        {
            // Button 0 copies the player ID, and any other value copies the DNA ID.
            GUIUtility.systemCopyBuffer = buttonClicked == 0 ? _guidValue.text : _dnaidValue.text;
        }
	}
}
