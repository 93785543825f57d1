/*
 * Shows a circular area that scales over time and blinks for the whole of its lifetime, and
 * registers its mesh renderer with ShaderModel while it is active. Reset restarts the scale and
 * the blinking and pushes the renderer; Stop stops the blinking and pops it; Pause and Resume
 * forward to both.
 */
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class GrenadeAreaFxBehaviour : AbstractCircleAreaFxBehaviour
    {
        [SerializeField] private ScaleOverTimeBehaviour _scaleOverTimeBehaviour = null;

        private IBlinkableFx _blinking = new BlinkingFx();

        public override void Initialize()
        {
            base.Initialize();

            // A negative lifetime after base.Initialize is extended by the scale behaviour's
            // lifetime, so -1 with a scale lifetime of 3 gives 2.
            if (lifetime < 0)
            {
                lifetime += _scaleOverTimeBehaviour.lifetime;
            }
        }

        public override void Reset()
        {
            base.Reset();

            _scaleOverTimeBehaviour.Reset();

            _blinking.InitializeRenderers(gameObject);
            // The blinking runs on the targeted agent's environment for the full lifetime, so
            // Initialize must have set lifetime before this.
            _blinking.Start(targetedAgent.environment, lifetime, 0.5f);

            // Every push here is matched by a pop in Stop, so the renderer stays registered only
            // while the effect is active.
            ShaderModel.PushAreaOfEffectRenderer(_meshRenderer, 0);
        }

        public override void Stop()
        {
            base.Stop();

            if (_blinking != null)
            {
                _blinking.Stop();
            }

            ShaderModel.PopAreaOfEffectRenderer(_meshRenderer);
        }

        public override void Pause()
        {
            _scaleOverTimeBehaviour.Pause();
            _blinking.Pause();
        }

        public override void Resume()
        {
            _scaleOverTimeBehaviour.Resume();
            _blinking.Resume();
        }
    }
}
