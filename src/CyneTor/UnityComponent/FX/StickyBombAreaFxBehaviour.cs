/*
 * Area effect for a sticky bomb that scales, blinks and attaches to the targeted agent. Reset
 * starts all three and pushes the mesh renderer onto ShaderModel. Stop undoes each one, popping
 * the renderer pushed in Reset.
 */
using CyneTor.Model;
using UnityEngine;

namespace CyneTor.UnityComponent.FX {
    public sealed class StickyBombAreaFxBehaviour : AbstractCircleAreaFxBehaviour {
        [SerializeField]
        private ScaleOverTimeBehaviour _scaleOverTimeBehaviour;

        private IBlinkableFx _blinking = new BlinkingFx ();
        private IMovableFx _moving = new MovingFx (Vector3.zero);

        public StickyBombAreaFxBehaviour() { }

        public override void Initialize() {
            base.Initialize ();
            // A negative lifetime is extended by the scale animation's lifetime, so -1 with a
            // scale lifetime of 3 gives 2.
            if (lifetime < 0) {
                lifetime += _scaleOverTimeBehaviour.lifetime;
            }
        }

        public override void Reset() {
            base.Reset ();
            _scaleOverTimeBehaviour.Reset ();
            _blinking.InitializeRenderers (gameObject);
            _blinking.Start (targetedAgent.environment, lifetime, 1f);
            _moving.Attach (gameObject, targetedAgent);
            ShaderModel.PushAreaOfEffectRenderer (_meshRenderer, 0);
        }

        public override void Stop() {
            base.Stop ();
            if (_blinking != null) {
                _blinking.Stop ();
            }
            // No detach happens when targetedAgent is null.
            if (_moving != null && targetedAgent != null) {
                _moving.Detach (targetedAgent);
            }
            ShaderModel.PopAreaOfEffectRenderer (_meshRenderer);
        }

        /// <summary>
        /// Movement is not paused here.
        /// </summary>
        public override void Pause() {
            _scaleOverTimeBehaviour.Pause ();
            _blinking.Pause ();
        }

        public override void Resume() {
            _scaleOverTimeBehaviour.Resume ();
            _blinking.Resume ();
        }
    }
}
