/*
 * Runs two on/off toggles for sound effects and music. Flipping a toggle sends an
 * UpdateAudioVolumeEvent at full or zero volume. The toggles take their state from SfxModel
 * whenever the application enters the settings or battle state. Setup has two steps: Initialize
 * gets the services and models, and InitializationComplete sets up the widgets, binds the handlers
 * and does a first refresh for the current state.
 */
using ZalroZa;
using RenleTia;
using Valmetec.View;
using UnityEngine;
using CyneTor.Widget;
using Valmetec.Event;
using ValmetecLang.Event;
using CyneTor.Event;
using ValmetecLang.Service;
using CyneTor.Model;
using CyneTor.Helper;
using ValmetecLang.Model;
using ValmetecHistory.Model;
using CyneTor.Enum;
using CyneTor.Type;
using CyneTor.Type.Enum;

namespace CyneTor.View
{
    public class SoundSettingsView : AbstractView
    {
        [SerializeField]
        private OnOffWidget _sfxSound;
        [SerializeField]
        private OnOffWidget _music;

        private LangService _langService;
        private SfxModel _sfxModel;
        private ApplicationStateHistoryModel _applicationStateHistoryModel;

        public SoundSettingsView()
        {
        }

        public override void Initialize()
        {
            _langService = AbstractContextAccessor.GetService<LangService>(this);
            // The returned LangModel is not stored; the call is kept only for its waiting effect
            // before the language service is used.
            WaitModel<LangModel>();
            _sfxModel = WaitModel<SfxModel>();
            _applicationStateHistoryModel = AbstractContextAccessor.GetModel<ApplicationStateHistoryModel>(this);
        }

        /// <summary>
        /// Called when the sfx button is clicked.
        /// </summary>
        private void OnSFXSoundButtonClicked(bool value)
        {
            // A toggle only ever sends 1 (on) or 0 (off); no values in between are set from here.
            Dispatcher.Dispatch(new UpdateAudioVolumeEvent(UpdateAudioVolumeEvent.UPDATE_SFX, value == true ? 1f : 0f));
        }

        /// <summary>
        /// Called when the music button is clicked.
        /// </summary>
        private void OnMusicButtonClicked(bool value)
        {
            Dispatcher.Dispatch(new UpdateAudioVolumeEvent(UpdateAudioVolumeEvent.UPDATE_MUSIC, value == true ? 1f : 0f));
        }

        public override void InitializationComplete()
        {
            _sfxSound.InitOnOff(OnOffWidget.OffButtonFeedback.STANDARD_FEEDBACK);
            // Both labels come from the generic UI text file and are upper-cased; the music toggle
            // repeats the same lookups.
            _sfxSound.SetTitles(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_ON").ToUpper(), _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_OFF").ToUpper());
            _sfxSound.onButtonClicked.Bind(OnSFXSoundButtonClicked);

            _music.InitOnOff(OnOffWidget.OffButtonFeedback.STANDARD_FEEDBACK);
            _music.SetTitles(_langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_ON").ToUpper(), _langService.GetText(_langService.LoadFileFromName("UI/Generic"), "LABEL_OFF").ToUpper());
            _music.onButtonClicked.Bind(OnMusicButtonClicked);

            // The handler is bound first and then called once with the current state, so a view
            // that starts out in settings or battle shows correct toggles without waiting for a
            // state change.
            _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);
            ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
        }

        private void ApplicationStateChangedHandler(int applicationStateId)
        {
            // Only these two states trigger a refresh; other states leave the toggles as they
            // were.
            if (applicationStateId == (int)ApplicationStateEnum.SETTINGS || 
                applicationStateId == (int)ApplicationStateEnum.BATTLE)
            {
                RefreshAll();
            }
        }

        private void RefreshAll()
        {
            // Any volume above 0.5 shows as on. For example, 1 is on, while 0 or 0.3 show as off.
            _sfxSound.RefreshOnOffWidget(_sfxModel.sfxVolume > 0.5f);
            _music.RefreshOnOffWidget(_sfxModel.musicVolume > 0.5f);
        }

    }
}
