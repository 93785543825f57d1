/*
 * Stun grenade explosion effect made of five parts: a flash and a blast (each scaled and faded), a
 * fading crater, fragment particles and smoke particles. Initialize sets the lifetime from when
 * the last part finishes. Reset, Pause and Resume forward to every part so the parts stay in step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.UnityComponent.FX {
    public class StunGrenadeFxBehaviour : AbstractInGameFxBehaviour {
        [Header("Flash")]
        [SerializeField]
        private ScaleOverTimeBehaviour _flashScaleOverTimeBehaviour;
        [SerializeField]
        private AlphaOverTimeBehaviour _flashAlphaOverTimeBehaviour;
        [Space]
        [Header("Blast")]
        [SerializeField]
        private ScaleOverTimeBehaviour _blastScaleOverTimeBehaviour;
        [SerializeField]
        private AlphaOverTimeBehaviour _blastAlphaOverTimeBehaviour;
        [Space]
        [Header("Crater")]
        [SerializeField]
        private AlphaOverTimeBehaviour _craterAlphaOverTimeBehaviour;
        [Space]
        [Header("Fragment")]
        [SerializeField]
        private ParticleSystem _fragmentSystem;
        [Space]
        [Header("Smoke")]
        [SerializeField]
        private ParticleSystem _smokeSystem;

        public StunGrenadeFxBehaviour() { }

        /// <summary>
        /// Each entry is the latest delay plus lifetime in its group, and particle systems use the
        /// maximum of each constant range. Example: flash scale 0+0.2 and alpha 0.1+0.3 give 0.4.
        /// With blast 0.5, crater 2, fragments 1.6 and smoke 3.2, the lifetime is 3.2.
        /// </summary>
        public override void Initialize() {
            // Computes lifetime as the maximum lifetime from all first ending effect.
            List<float> endingTimes = new List<float> () {
                Mathf.Max (_flashScaleOverTimeBehaviour.delay + _flashScaleOverTimeBehaviour.lifetime, _flashAlphaOverTimeBehaviour.delay + _flashAlphaOverTimeBehaviour.lifetime),
                Mathf.Max (_blastScaleOverTimeBehaviour.delay + _blastScaleOverTimeBehaviour.lifetime, _blastAlphaOverTimeBehaviour.delay + _blastAlphaOverTimeBehaviour.lifetime),
                _craterAlphaOverTimeBehaviour.delay + _craterAlphaOverTimeBehaviour.lifetime,
                _fragmentSystem.main.startDelay.constantMax + _fragmentSystem.main.startLifetime.constantMax,
                _smokeSystem.main.startDelay.constantMax + _smokeSystem.main.startLifetime.constantMax
            };
            // After an ascending sort, the last entry is the largest.
            endingTimes.Sort ();
            lifetime = endingTimes[endingTimes.Count - 1];
        }

        public override void Reset() {
            base.Reset ();
            _flashScaleOverTimeBehaviour.Reset ();
            _flashAlphaOverTimeBehaviour.Reset ();
            _blastScaleOverTimeBehaviour.Reset ();
            _blastAlphaOverTimeBehaviour.Reset ();
            _craterAlphaOverTimeBehaviour.Reset ();
            // Passing false plays only this system, not its child systems.
            _fragmentSystem.Play (false);
            _smokeSystem.Play (false);
        }

        public override void Pause() {
            _flashScaleOverTimeBehaviour.Pause ();
            _flashAlphaOverTimeBehaviour.Pause ();
            _blastScaleOverTimeBehaviour.Pause ();
            _blastAlphaOverTimeBehaviour.Pause ();
            _craterAlphaOverTimeBehaviour.Pause ();
            _fragmentSystem.Pause ();
            _smokeSystem.Pause ();
        }

        public override void Resume() {
            _flashScaleOverTimeBehaviour.Resume ();
            _flashAlphaOverTimeBehaviour.Resume ();
            _blastScaleOverTimeBehaviour.Resume ();
            _blastAlphaOverTimeBehaviour.Resume ();
            _craterAlphaOverTimeBehaviour.Resume ();
            // ParticleSystem has no resume call; Play continues a paused system from where it
            // stopped.
            _fragmentSystem.Play (false);
            _smokeSystem.Play (false);
        }
    }
}
