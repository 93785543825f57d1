/*
 * Pool of non-looping child AudioSources for overlapping one-shot sounds. Each play request uses
 * the first source that is not playing; when all are busy, the request is dropped. Each source's
 * volume is its start volume times the sfx volume, reapplied whenever that setting changes. The
 * view registers itself with the music service.
 */
namespace CyneTor.View
{
    using Service;
    using Valmetec.View;
    using CyneTor.Enum;
    using UnityEngine;
    using System.Collections.Generic;

    public class MultipleAudioSourceView : AudioSourceView
    {
        private int _audioSourceCount;
        private List<AudioSource> _audioSources = new List<AudioSource>();
        private List<float> _startVolumes = new List<float>();

        public MultipleAudioSourceView() { }

        public override void Initialize()
        {
            base.Initialize();

            _audioSources.AddRange(transform.GetComponentsInChildren<AudioSource>());
            _audioSourceCount = _audioSources.Count;
            for(int i = 0; i < _audioSourceCount; ++i)
            {
                _audioSources[i].loop = false;
                _audioSources[i].playOnAwake = false;
                _audioSources[i].Stop();
                // Start volumes are stored in the same order as the sources, so each index pairs a
                // source with its own base volume.
                _startVolumes.Add(_audioSources[i].volume);
                _audioSources[i].volume = 0f;
            }
        }

        public override void InitializationComplete()
        {
            MusicService musicService = GetService<MusicService>();
            musicService.RegisterAudioSourceView(this);
            sfxModel.sfxVolumeChanged.Bind(SfxVolumeChangedHandler);
            // Applied once at once so the volumes are correct before the first change signal
            // arrives.
            SfxVolumeChangedHandler();
        }

        public void SfxVolumeChangedHandler()
        {
            for(int i = 0; i < _audioSources.Count; ++i)
            {
                _audioSources[i].volume = _startVolumes[i] * sfxModel.sfxVolume;
            }
        }

        public override void PlayClip(AudioClipKeyEnum key)
        {
            // A key that is missing from clipKeys gives -1, and indexing clips with it throws if
            // an idle source is found.
            int index = clipKeys.IndexOf(key);
            for(int i = 0, n = _audioSources.Count; i < n; ++ i)
            {
                if(!_audioSources[i].isPlaying)
                {
                    _audioSources[i].clip = clips[index];
                    _audioSources[i].Play();
                    break;
                }
            }
        }

        public override void Play()
        {
            for(int i = 0, n = _audioSources.Count; i < n; ++i)
            {
                if(!_audioSources[i].isPlaying)
                {
                    // Replays whatever clip that source already holds.
                    _audioSources[i].Play();
                    break;
                }
            }
        }
    }
}
