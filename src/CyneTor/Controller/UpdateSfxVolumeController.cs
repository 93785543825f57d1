/*
 * Stores the sound effects volume from an UpdateAudioVolumeEvent in the SFX model and saves it to
 * PlayerPrefs, so the model and the saved setting hold the same value.
 */
using RenleTia;
using Valmetec.Controller;
using CyneTor.Event;
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.Controller {
    public class UpdateSfxVolumeController : AbstractController {
        private SfxModel _sfxModel;

        public UpdateSfxVolumeController() {
        }

        public override void CreationComplete() {
            _sfxModel = GetModel<SfxModel>();
        }

        public override void Execute() {
            var volume = GetEvent<UpdateAudioVolumeEvent>().volume;
            _sfxModel.sfxVolume = volume;
            // PlayerPrefs keeps this value across runs under this key.
            PlayerPrefs.SetFloat("TCSF_SfxVolume", volume);
        }

        public override void Reset() {
        }
    }
}
