/*
 * Keeps one audio source view per numeric sound key and routes play, stop and mute requests to it.
 * RegisterAudioSourceView stores or replaces the view for its key and announces the key on
 * audioSourceRegistred. AudioSourceKeyEnum values are cast to uint, so they share the same keys.
 */
using CyneTor.Enum;
using CyneTor.Helper;
using CyneTor.View;
using Valmetec.Service;
using System.Collections.Generic;
using UnityEngine;
using Signal;

namespace CyneTor.Service
{
    public class MusicService : AbstractService
    {
        private Dictionary<uint, AudioSourceView> _soundKeyToAudioSourceView = new Dictionary<uint, AudioSourceView>();
        private Signal<uint> _audioSourceRegistred = new Signal<uint>();

        public MusicService()
        {
        }

        public Signal<uint> audioSourceRegistred
        {
            get
            {
                return _audioSourceRegistred;
            }
        }

        /// <summary>
        /// Every lookup here uses the dictionary indexer, which throws KeyNotFoundException for a
        /// key that was never registered. Callers can check first with IsAudioSourceRegistred or
        /// wait for the signal.
        /// </summary>
        public void MuteSource(AudioSourceKeyEnum audioSourceKey, bool mute)
        {
            _soundKeyToAudioSourceView[(uint)audioSourceKey].Mute(mute);
        }

        public void RegisterAudioSourceView(AudioSourceView audioSourceView)
        {
            _soundKeyToAudioSourceView[audioSourceView.soundKey] = audioSourceView;
            _audioSourceRegistred.Execute(audioSourceView.soundKey);
        }

        public bool IsAudioSourceRegistred(AudioSourceKeyEnum audioSourceKey)
        {
            return _soundKeyToAudioSourceView.ContainsKey((uint) audioSourceKey);
        }

        /// <summary>
        /// Long sounds always go to the source registered under the MUSIC key.
        /// </summary>
        public void PlayLongSound(AudioClip audioClip)
        {
            _soundKeyToAudioSourceView[(uint) AudioSourceKeyEnum.MUSIC].PlayClip(audioClip);
        }

        /// <summary>
        /// The overloads either replay the view's own clip or play a given clip or clip key on it.
        /// </summary>
        public void PlayQuickSound(uint soundKey)
        {
            _soundKeyToAudioSourceView[soundKey].Play();
        }

        public void PlayQuickSound(uint soundKey, AudioClip audioClip)
        {
            _soundKeyToAudioSourceView[soundKey].PlayClip(audioClip);
        }

        public void PlayQuickSound(uint soundKey, AudioClipKeyEnum audioClipKey)
        {
            _soundKeyToAudioSourceView[soundKey].PlayClip(audioClipKey);
        }

        public void StopSound(uint soundKey)
        {
            _soundKeyToAudioSourceView[soundKey].Stop();
        }

        public override void Start()
        {
        }

        public override void Update()
        {
        }

        public override void Destroy()
        {
        }
    }
}
