/*
 * Shows a hold-cover effect that pulses once for each hold threshold reached. Each pulse raises
 * the shader's threshold value and scales the object up by 15 percent with an elastic tween.
 * Pulses run one after another until the displayed count catches up with holdThreshold.
 */
using CyneTor.Model;
using System;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public sealed class HoldCoverDurationFxBehaviour : AbstractHoldFxBehaviour
    {
        [SerializeField]
        private ParticleSystem _hitParticleSystem;

        private ParticleSystemRenderer _particleSystemRenderer;

        private int _currentHoldThreshold;
        private int _holdThreshold;
        private float _targetedScale = 1f;

        /// <summary>
        /// The setter starts a pulse chain only when the displayed count equals the old target. If
        /// a chain is already running, OnThresholdAnimationEnded picks up the new target when the
        /// current pulse finishes. For example, starting with both at 0 and setting 2 gives two
        /// pulses, scaling 1 to 1.15 and then to 1.3225.
        /// </summary>
        public int holdThreshold
        {
            get { return _holdThreshold; }
            set
            {
                if (_holdThreshold != value)
                {
                    int holdThreshold = _holdThreshold;

                    _holdThreshold = value;
                    if (_currentHoldThreshold == holdThreshold)
                        StartThresholdAnimation();
                }
            }
        }

        public override void Initialize()
        {
            _particleSystemRenderer = _particleSystem.GetComponent<ParticleSystemRenderer>();
        }

        public override void Reset()
        {
            base.Reset();

            _targetedScale = 1f;

            transform.localScale = Vector3.one;

            _currentHoldThreshold = 0;
            _holdThreshold = 0;
            // Reset brings the counts, the scale and the shader's threshold back to zero, so a
            // reused instance starts without any pulses.
            _particleSystemRenderer.material.SetInt(ShaderModel.threshold, _holdThreshold);

            gameObject.SetActive(true);
            _particleSystem.Play(true);
        }

        private void StartThresholdAnimation()
        {
            // The shader threshold moves to the next step at the start of each pulse, before the
            // scale tween runs.
            _particleSystemRenderer.material.SetInt(ShaderModel.threshold, _currentHoldThreshold + 1);

            float from = transform.localScale.x;
            float to = from * 1.15f;
            float duration = 0.25f;

            _targetedScale = to;

            // iTween calls OnThresholdAnimationEnded by name on this game object when the tween
            // completes.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", from,
                "to", to,
                "time", duration,
                "easeType", iTween.EaseType.easeInElastic,
                "loopType", iTween.LoopType.none,
                "oncomplete", "OnThresholdAnimationEnded",
                "onupdate", new Action<float>((float value) =>
                {
                    transform.localScale = Vector3.one * value;
                })));
        }

        private void OnThresholdAnimationEnded()
        {
            // The scale snaps to the stored target, so the pulse ends at exactly 1.15 times its
            // starting scale whatever value the easing last produced.
            transform.localScale = Vector3.one * _targetedScale;
            _currentHoldThreshold++;

            if (_currentHoldThreshold < _holdThreshold)
                StartThresholdAnimation();
        }
    }
}
