/*
 * Four small modules, each holding one configuration object passed to its constructor and
 * answering the module lifecycle calls (Initialize, Update, Pause, Resume, Reset, Type).
 * AuditionModule finds sound clips by name through two parallel lists and remembers the last clip
 * given to Play. ActivationModule and ParticlesModule switch lists of GameObjects on and off as
 * the environment pauses and resumes. TouchModule only stores its contact data.
 */
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// AuditionModule: the agent's sounds by name; Play keeps the clip being played.
    /// </summary>
    public class AuditionModule : AbstractModule
    {
        private Audition _audition = null;

        private AudioClip _playing = null;

        public AuditionModule(Audition audition)
        {
            _audition = audition;
        }

        public AudioClip playing { get { return _playing; } }

        public void Play(AudioClip clip)
        {
            // A null clip leaves the previous clip in place; Reset is the only call here that
            // clears it.
            if (clip != null) _playing = clip;
        }

        public AudioClip GetSFXFromName(string name)
        {
            // sfxNames and sfx are parallel lists: a name's position in the first picks the clip
            // in the second.
            int index = _audition.sfxNames.IndexOf(name);
            // An unknown name (index -1), or a name whose position lies past the end of sfx, gives
            // null; for example, a name at index 3 with only 3 clips returns null.
            return index >= 0 && index < _audition.sfx.Count ? _audition.sfx[index] : null;
        }

        public override void Initialize(Environment environment) { }
        public override void Update(Environment environment) { }
        public override void Pause() { }
        public override void Resume() { }
        public override void Reset() { _playing = null; }
        public override global::System.Type Type() { return typeof(AuditionModule); }
    }

    /// <summary>
    /// ActivationModule switches its GameObjects on while the agent is in a running environment.
    /// </summary>
    public class ActivationModule : AbstractModule
    {
        private Activation _activation = null;

        public ActivationModule(Activation activation)
        {
            _activation = activation;
        }

        private void SetActive(bool value)
        {
            // Null entries are skipped, so destroyed or unset objects in the list do not stop the
            // others from being switched.
            for (int i = 0; i < _activation.activated.Count; i++)
            {
                if (_activation.activated[i] != null) _activation.activated[i].SetActive(value);
            }
        }

        /// <summary>
        /// A removed agent's objects are hidden, while Initialize, Resume and Reset show them
        /// again.
        /// </summary>
        internal override void AgentRemoved() { SetActive(false); }
        public override void Initialize(Environment environment) { SetActive(true); }
        public override void Update(Environment environment) { }
        public override void Pause() { SetActive(false); }
        public override void Resume() { SetActive(true); }
        public override void Reset() { SetActive(true); }
        public override global::System.Type Type() { return typeof(ActivationModule); }
    }

    /// <summary>
    /// ParticlesModule holds the agent's particle systems, stilled while the environment is paused.
    /// </summary>
    public class ParticlesModule : AbstractModule
    {
        private Particles _particles = null;

        public ParticlesModule(Particles particles)
        {
            _particles = particles;
        }

        public Particles particles { get { return _particles; } }

        private void SetActive(bool value)
        {
            for (int i = 0; i < _particles.particles.Count; i++)
            {
                if (_particles.particles[i] != null) _particles.particles[i].SetActive(value);
            }
        }

        /// <summary>
        /// Unlike ActivationModule, Initialize leaves the particle objects as they are; they first
        /// change on Pause.
        /// </summary>
        public override void Initialize(Environment environment) { }
        public override void Update(Environment environment) { }
        public override void Pause() { SetActive(false); }
        public override void Resume() { SetActive(true); }
        public override void Reset() { SetActive(true); }
        public override global::System.Type Type() { return typeof(ParticlesModule); }
    }

    /// <summary>
    /// TouchModule: the agent's contact with other agents.
    /// </summary>
    public class TouchModule : AbstractModule
    {
        private Contact _contact = null;

        public TouchModule(Contact contact)
        {
            _contact = contact;
        }

        public override void Initialize(Environment environment) { }
        public override void Update(Environment environment) { }
        public override void Pause() { }
        public override void Resume() { }
        public override void Reset() { }
        public override global::System.Type Type() { return typeof(TouchModule); }
    }
}
