/*
 * Drives a grenade explosion built from several pieces: a sphere, a blast, a ring and a crater,
 * each animated by scale or colour tweens, plus fire, fragment and smoke particle systems.
 * Initialize computes the whole effect's lifetime as the latest moment any piece finishes. Reset,
 * Pause and Resume forward the same command to every tween and particle system, so the pieces stay
 * in step with one another.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class GrenadeFxBehaviour : AbstractInGameFxBehaviour
    {

        [SerializeField]
        private ScaleOverTimeBehaviour _sphereScale;

        [SerializeField]
        private SingleColorOverTimeBehaviour _sphereSingleColor;

        [SerializeField]
        private ScaleOverTimeBehaviour _blastScale;

        [SerializeField]
        private SingleColorOverTimeBehaviour _blastSingleColor;

        [SerializeField]
        private ParticleSystem _fireSystem;

        [SerializeField]
        private ScaleOverTimeBehaviour _ringScale;

        [SerializeField]
        private SingleColorOverTimeBehaviour _ringSingleColor;

        [SerializeField]
        private ParticleSystem _fragmentSystem;

        [SerializeField]
        private ParticleSystem _smokeSystem;

        [SerializeField]
        private DoubleColorOverTimeBehaviour _craterDoubleColor;

        /// <summary>
        /// Each piece ends at its delay plus its lifetime. For a tween pair on the same piece, the
        /// later of the two counts. For example, a scale tween with delay 0 and lifetime 0.5
        /// alongside a colour tween with delay 0.2 and lifetime 0.6 gives an end time of 0.8.
        /// </summary>
        public override void Initialize()
        {
            List<float> endTimes = new List<float>();

            endTimes.Add(Mathf.Max(_sphereScale.delay + _sphereScale.lifetime, _sphereSingleColor.delay + _sphereSingleColor.lifetime));
            endTimes.Add(Mathf.Max(_blastScale.delay + _blastScale.lifetime, _blastSingleColor.delay + _blastSingleColor.lifetime));
            // Particle systems contribute the upper constant of their start delay plus the upper
            // constant of their particle start lifetime, which is the latest a particle emitted at
            // start can still be alive.
            endTimes.Add(_fireSystem.main.startDelay.constantMax + _fireSystem.main.startLifetime.constantMax);
            endTimes.Add(Mathf.Max(_ringScale.delay + _ringScale.lifetime, _ringSingleColor.delay + _ringSingleColor.lifetime));
            endTimes.Add(_fragmentSystem.main.startDelay.constantMax + _fragmentSystem.main.startLifetime.constantMax);
            endTimes.Add(_smokeSystem.main.startDelay.constantMax + _smokeSystem.main.startLifetime.constantMax);
            endTimes.Add(_craterDoubleColor.delay + _craterDoubleColor.lifetime);

            // After sorting in ascending order, the last entry is the largest end time. The
            // effect's lifetime becomes that value.
            endTimes.Sort();

            lifetime = endTimes[endTimes.Count - 1];
        }

        public override void Reset()
        {
            // The base reset runs before the pieces restart, so shared state is ready when the
            // tweens and particle systems begin.
            base.Reset();

            _sphereScale.Reset();
            _sphereSingleColor.Reset();
            _blastScale.Reset();
            _blastSingleColor.Reset();
            _ringScale.Reset();
            _ringSingleColor.Reset();
            _craterDoubleColor.Reset();

            // Play(false) starts only the referenced particle system itself, not particle systems
            // on its child objects.
            _fireSystem.Play(false);
            _fragmentSystem.Play(false);
            _smokeSystem.Play(false);
        }

        public override void Pause()
        {
            _sphereScale.Pause();
            _sphereSingleColor.Pause();
            _blastScale.Pause();
            _blastSingleColor.Pause();
            _ringScale.Pause();
            _ringSingleColor.Pause();
            _craterDoubleColor.Pause();

            _fireSystem.Pause();
            _fragmentSystem.Pause();
            _smokeSystem.Pause();
        }

        public override void Resume()
        {
            _sphereScale.Resume();
            _sphereSingleColor.Resume();
            _blastScale.Resume();
            _blastSingleColor.Resume();
            _ringScale.Resume();
            _ringSingleColor.Resume();
            _craterDoubleColor.Resume();

            // A paused ParticleSystem continues from where it stopped when Play is called again,
            // so Play serves here as the resume.
            _fireSystem.Play(false);
            _fragmentSystem.Play(false);
            _smokeSystem.Play(false);
        }
    }
}
