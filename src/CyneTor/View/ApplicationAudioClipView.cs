/*
 * Plays a background clip chosen by application state, using two inspector lists matched by index.
 * It waits until the music service has a BACKGROUND audio source registered, then subscribes to
 * application state changes and immediately applies the current state. Until then no clip is
 * played.
 */
using ValmetecHistory.Model;
using Valmetec.View;
using CyneTor.Enum;
using CyneTor.Service;
using CyneTor.Type.Enum;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.View
{
    using SF = CyneTor;
    using UC = CyneTor.UnityComponent;

    [System.Serializable]
	public class ApplicationAudioClipView : AbstractView
    {
        [SerializeField]
        public List<ApplicationStateEnum> applicationStateEnums;
        [SerializeField]
        public List<AudioClip> audioClips;

        private ApplicationStateHistoryModel _applicationStateHistoryModel;
        private MusicService _musicService;

        public ApplicationAudioClipView() {}

        public override void Initialize() {}

        public override void InitializationComplete()
        {
            _applicationStateHistoryModel = this.GetModel<ApplicationStateHistoryModel>();
            _musicService = this.GetService<MusicService>();

            // If the source is not registered yet, the registration event is bound, and other
            // source keys are ignored when it fires.
            if (!_musicService.IsAudioSourceRegistred(AudioSourceKeyEnum.BACKGROUND))
            {
                _musicService.audioSourceRegistred.Bind(AudioSourceRegistred);
            }
            else
            {
                AudioSourceRegistred((uint)AudioSourceKeyEnum.BACKGROUND);
            }
        }

        private void AudioSourceRegistred(uint audioSourceKey)
        {
            if (audioSourceKey == (uint)AudioSourceKeyEnum.BACKGROUND)
            {
                _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);

                // In case the application goes back to that state and the game just launched
                ApplicationStateChangedHandler(_applicationStateHistoryModel.currentStateId);
            }
        }

        /// <summary>
        /// The first match wins: with states [A, B] and clips [x, y], state B gives index 1 and
        /// clip y. A state not in the list leaves the current music as is. audioClips must be at
        /// least as long as the matched index.
        /// </summary>
        private void ApplicationStateChangedHandler(int state)
        {
            int index = applicationStateEnums.IndexOf((ApplicationStateEnum)state);
            if (index >= 0)
            {
                _musicService.PlayLongSound(audioClips[index]);
            }
        }
    }
}
