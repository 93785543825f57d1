/*
 * A looping sound whose volume and pitch rise with the number of overlapping Play requests. Play
 * increments a counter and starts the loop if it is silent. Stop decrements the counter and stops
 * the loop when it reaches zero. The count setter recomputes volume and pitch from the start
 * values read in Initialize, scaled by the sfx volume, and sfx volume changes reapply that scale.
 * The view registers itself with the music service.
 */
namespace CyneTor.View
{
    using Service;
    using Valmetec.View;
    using UnityEngine;

    [RequireComponent(typeof(AudioSource))]

    public class CumulativeAudioSourceView : AudioSourceView
    {
        private AudioSource _audioSource;
        
        private float _startVolume;
        private float _cumulativeVolume;
        private float _startPitch;

        private int _count;
        private int count
        {
            get { return _count; }
            set
            {
                _count = value;
                // Each request adds 5% volume and pitch. For example, count 0 gives 0.8 times the
                // start volume and 0.9 times the start pitch; count 4 gives 1.0 and 1.1 times.
                _cumulativeVolume = _startVolume * (0.8f + 0.05f * _count);
                _audioSource.volume = _cumulativeVolume * sfxModel.sfxVolume;
                _audioSource.pitch = _startPitch * ( 0.9f + 0.05f * count);
            }
        }

	    public CumulativeAudioSourceView() { }

	    public override void Initialize()
        {
            base.Initialize();
            _audioSource = GetComponent<AudioSource>();
            _startVolume = _audioSource.volume;
            _startPitch = _audioSource.pitch;
            _audioSource.loop = true;
            _audioSource.playOnAwake = false;
            _audioSource.volume = 0f;
            _audioSource.Stop();
            
            sfxModel.sfxVolumeChanged.Bind(SfxVolumeChangedHandler);
            // Must come after the start volume and pitch are read, since the setter builds volume
            // and pitch from them.
            count = 0;
        }

        public override void InitializationComplete()
        {
            MusicService musicService = GetService<MusicService>();
            musicService.RegisterAudioSourceView(this);
            _audioSource.volume = _cumulativeVolume * sfxModel.sfxVolume;
        }
        
        public void SfxVolumeChangedHandler()
        {
            _audioSource.volume = _cumulativeVolume * sfxModel.sfxVolume;
        }

        public override void Play()
        {
            count++;
            if(!_audioSource.isPlaying)
            {
                _audioSource.Play();
            }
        }

        public override void Stop()
        {
            // Each Stop is meant to pair with an earlier Play. The counter is not clamped, so an
            // extra Stop at zero takes it below zero without stopping the source.
            --count;
            if(count == 0)
            {
                _audioSource.Stop();
            }
        }
        
        public override void Mute(bool mute)
        {
            _audioSource.mute = mute;
        }
    }
}
