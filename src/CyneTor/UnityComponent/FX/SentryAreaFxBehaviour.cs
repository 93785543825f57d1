/*
 * Shows a sentry's area of effect: Reset restarts a scale animation, starts the blinking helper
 * with the effect's lifetime and registers the mesh renderer with ShaderModel, and Stop
 * unregisters it.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    using Model = CyneTor.Model;

    public class SentryAreaFxBehaviour : AbstractRectangularAreaFxBehaviour {
        
        [SerializeField]
        private ScaleOverTimeBehaviour       _scaleOverTimeBehaviour;

        private IBlinkableFx            _blinking       = new BlinkingFx();

        public override void Reset() {

            base.Reset();

            _scaleOverTimeBehaviour.Reset();

            _blinking.InitializeRenderers(gameObject);
            _blinking.Start(targetedAgent.environment, lifetime, 1.0f);

            // Each Reset pushes and each Stop pops, so the two calls must stay paired.
            Model.ShaderModel.PushAreaOfEffectRenderer(_meshRenderer, 0);
        }

        public override void Stop() {

            base.Stop();

            if ( _blinking != null ) {
                _blinking.Stop();
            }

            Model.ShaderModel.PopAreaOfEffectRenderer(_meshRenderer);
        }

        public override void Pause() {
            
            // Pausing is passed on to the scale child and the blinking helper.
            _scaleOverTimeBehaviour.Pause();
            _blinking.Pause();
        }

        public override void Resume() {

            _scaleOverTimeBehaviour.Resume();
            _blinking.Resume();
        }
    }
}
