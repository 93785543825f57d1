/*
 * Shows a consent popup whose checkbox value is stored as 1 or 0 under the TCSF_GDPR PlayerPrefs
 * key, with three link buttons that open external legal pages. Initialize wires the buttons, and
 * InitializationComplete binds RefreshAll to the popup's refresh signal, so each refresh rebuilds
 * the checkbox and the Cancel button's visibility from the current application state. Validate
 * closes the popup and saves the checkbox; Cancel closes it and stops the sequence without saving.
 */
using Valmetec.View;
using CyneTor.Type;
using CyneTor.Widget;
using UnityEngine;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class GDPRPopupView : AbstractView
    {
        /// <summary>
        /// Link targets handed to Application.OpenURL by the three link buttons.
        /// </summary>
        private static readonly string EULA_URL = "https://legal.studio.example/eula/";
        private static readonly string PRIVACY_POLICY_URL = "https://legal.studio.example/privacypolicy/";
        private static readonly string TERMS_OF_USE_URL = "https://legal.studio.example/termsofuse/";

        [SerializeField]
        private ControlledByViewPopup _popup;
        [SerializeField]
        private SF_StandardButton _validateButton;
        
        [SerializeField]
        private SF_StandardButton _cancelButton;
        
        [SerializeField]
        private SF_StandardButton _termOfUseButton;
        [SerializeField]
        private SF_StandardButton _EULAButton;
        [SerializeField]
        private SF_StandardButton _privatePolicyButton;
        [SerializeField]
        private FoldableInfoWidget _foldableInfoWidget;
        [SerializeField]
        private CheckBoxWidget _checkBoxWidget;

        /// <summary>
        /// Read on every refresh to decide whether the popup is showing on first launch.
        /// </summary>
        private ValmetecHistory.Model.ApplicationStateHistoryModel _applicationStateHistoryModel;
		
        public override void Initialize()
        {
            _applicationStateHistoryModel = RenleTia.AbstractContextAccessor.GetModel<ValmetecHistory.Model.ApplicationStateHistoryModel>(this);

            _validateButton.InitButton();
            _validateButton.SetState(3, Validate);
            _validateButton.ChangeState(3);
            _cancelButton.InitButton();
            _cancelButton.SetState(11, Cancel);
            _cancelButton.ChangeState(11);
            
            _termOfUseButton.InitButton();
            _termOfUseButton.SetState(0, OpenTermOfUse);
            _EULAButton.InitButton();
            _EULAButton.SetState(0, OpenEULA);
            _privatePolicyButton.InitButton();
            _privatePolicyButton.SetState(0, OpenPrivacyPolicy);

            _foldableInfoWidget.Init();
        }

        public override void InitializationComplete()
        {
            _popup.onRefresh.Bind(RefreshAll);

        }

        /// <summary>
        /// On first launch Cancel is hidden and the box starts checked. On later launches the info
        /// panel is unfolded and the box mirrors the stored value; a missing key defaults to 1, so
        /// the box shows checked.
        /// </summary>
        private void RefreshAll()
        {
            if(_applicationStateHistoryModel.currentStateId == (int)ApplicationStateEnum.FIRST_TIME_LAUNCH)
            {
                _cancelButton.gameObject.SetActive(false);
                _checkBoxWidget.SetCheckBox(true);
            }
            else
            {
                _cancelButton.gameObject.SetActive(true);
                _foldableInfoWidget.Open();
                _checkBoxWidget.SetCheckBox(PlayerPrefs.GetInt("TCSF_GDPR", 1) == 1 ? true : false);
            }
        }
        private void Validate(int a)
        {
            _popup.currentSequence.PopView();
            _popup.onClose.Execute();

            // Saved after the close calls, so the stored value is whatever the box shows when
            // Validate is pressed: checked writes 1, unchecked writes 0.
            PlayerPrefs.SetInt("TCSF_GDPR", _checkBoxWidget.isChecked == true ? 1 : 0);
        }

        /// <summary>
        /// Leaves the TCSF_GDPR key unchanged and stops the whole sequence, where Validate fires
        /// onClose instead.
        /// </summary>
        private void Cancel(int a)
        {
            _popup.currentSequence.PopView();
            _popup.currentSequence.StopSequence();
        }

        private void OpenTermOfUse(int a)
        {
            Application.OpenURL(TERMS_OF_USE_URL);
        }
        private void OpenEULA(int a)
        {
            Application.OpenURL(EULA_URL);
        }
        private void OpenPrivacyPolicy(int a)
        {
            Application.OpenURL(PRIVACY_POLICY_URL);
        }
    }
}
