/*
 * Crossfades music between the first two AudioSources found under this object. PlayClip starts the
 * new clip at volume 0 on the slot not used last and records every source's current volume. Update
 * then, over _mixDelay seconds, raises that slot to _maxVolume times the music volume and fades
 * the other slot to silence, stopping it at the end. Music volume changes are applied directly
 * only when no fade is running.
 */
namespace CyneTor.View
{
    using Service;
    using Valmetec.View;
    using UnityEngine;
    using System.Collections.Generic;

    public class MixerAudioSourceView : AudioSourceView
    {
        private AudioClip _lastAudioClip;
        /// <summary>
        /// Peak volume of the playing track before the music volume setting is applied.
        /// </summary>
        private float _maxVolume = 0.3f;
        private List<AudioSource> _audioSources = new List<AudioSource>(); 
        private int _lastAudioClipIndex = -1;
        private int _indexToVolumeUp = -1;
        private int _indexToVolumDown = -1;
        private float[] _startVolumes;
        private float _mixDelay = 2.0f;
        
        private float _mixTime;
        private bool _hasToMix;
        
        public MixerAudioSourceView() { }

        public override void Initialize()
        {
            base.Initialize();
            _audioSources.AddRange(transform.GetComponentsInChildren<AudioSource>());
            _startVolumes = new float[_audioSources.Count];
            for(int i = 0; i < _audioSources.Count; ++i)
            {
                _audioSources[i].loop = true;
                _audioSources[i].playOnAwake = false;
                _audioSources[i].volume = 0f;
            }
        }

        public override void InitializationComplete()
        {
            sfxModel.musicVolumeChanged.Bind(MusicVolumeChangedHandler);
            MusicService musicService = GetService<MusicService>();
            musicService.RegisterAudioSourceView(this);
        }

        public override void PlayClip(AudioClip clip)
        {
            if(clip == null)
            {
                return;
            }
            
            // Asking again for the clip already playing does nothing, so no fade restarts.
            if(_lastAudioClip == clip)
            {
                return;
            }

            // On the first clip, slot 0 takes the music and slot 1 is the one faded out. After
            // that the slots alternate, so at least two child sources are required.
            if(_lastAudioClipIndex < 0)
            {
                _lastAudioClipIndex = 0;
                _indexToVolumDown = 1; // Dummy clip is at index 1
            }else
            {
                _indexToVolumDown = _lastAudioClipIndex;
                _lastAudioClipIndex = _lastAudioClipIndex == 0 ? 1 : 0;
            }
            
            _audioSources[_lastAudioClipIndex].clip = clip;
            _audioSources[_lastAudioClipIndex].volume = 0f;
            _audioSources[_lastAudioClipIndex].Play();

            for(int i = 0; i < _audioSources.Count; ++i)
            {
                // Recording the current volumes means an interrupted fade continues from the
                // volumes it had reached.
                _startVolumes[i] = _audioSources[i].volume;
            }

            _indexToVolumeUp = _lastAudioClipIndex;
            
            _lastAudioClip = clip;
            _mixTime = 0f;
            _hasToMix = true;
        }

        public void Update()
        {
            if(!_hasToMix)
            {
                return;
            }

            _mixTime += Time.deltaTime;

            // Equals _mixTime / _mixDelay. For example, 0.5 s into a 2 s mix gives 0.25.
            float normalizedTime = 1.0f - (_mixDelay - _mixTime) / _mixDelay;
            _audioSources[_indexToVolumeUp].volume = Mathf.Lerp(_startVolumes[_indexToVolumeUp], _maxVolume * sfxModel.musicVolume, normalizedTime);
            // The fading slot's start volume is multiplied by the music volume before it is
            // interpolated toward 0.
            _audioSources[_indexToVolumDown].volume = Mathf.Lerp(_startVolumes[_indexToVolumDown] * sfxModel.musicVolume, 0, normalizedTime);

            // At the end of the fade the silent source is stopped, so it no longer plays at volume
            // 0.
            if(normalizedTime >= 1f)
            {
                _hasToMix = false;
                _audioSources[_indexToVolumDown].Stop();
            }
        }

        public void MusicVolumeChangedHandler()
        {
            // Skipped during a fade, since Update overwrites the volumes every frame then. The
            // index check covers the time before any clip has played.
            if(!_hasToMix && _indexToVolumeUp >= 0)
            {
                _audioSources[_indexToVolumeUp].volume = _maxVolume * sfxModel.musicVolume;
            }
        }
    }
}
