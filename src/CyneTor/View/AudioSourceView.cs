/*
 * Abstract base for sound components. It holds a numeric sound key and clip lists, and stores the
 * SfxModel during Initialize for subclasses to read through sfxModel. Its playback methods do
 * nothing here; each subclass overrides only the ones it supports.
 */
namespace CyneTor.View
{
    using System;
    using System.Collections.Generic;
    using Valmetec.View;
    using CyneTor.Enum;
    using CyneTor.Model;
    using UnityEngine;

    [Serializable]
    public abstract class AudioSourceView : AbstractView
    {
        [SerializeField]
        public uint soundKey;

        /// <summary>
        /// Read together with clips: the position of a key in this list selects the clip at the
        /// same position in clips.
        /// </summary>
        public List<AudioClipKeyEnum> clipKeys;

        public List<AudioClip> clips;
        
        private SfxModel _sfxModel;
        
        protected AudioSourceView() { }
        
        protected SfxModel sfxModel
        {
            get { return _sfxModel; }
        }
        
        public override void Initialize()
        {
            _sfxModel = WaitModel<SfxModel>();
        }

        public virtual void Play() { }
        
        public virtual void PlayClip(AudioClip clip) { }

        public virtual void PlayClip(AudioClipKeyEnum key) { }

        public virtual void Stop() { }

        public virtual void Mute(bool mute) { }
    }
}
