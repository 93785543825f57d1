/*
 * Plays a knife-throw slash animation and ends the effect when the Animator reports that the slash
 * state has played through once. Pause and Resume freeze and unfreeze the effect by switching the
 * Animator off and on.
 */
using Fentanor.AI.Core.Msa.Module.Animation;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class KnifeThrowBladeFxBehaviour : AbstractInGameFxBehaviour
    {
        private static readonly string BLADE_ANIMATION_NAME = "Base Layer.KnifeThrowSlash";

        [SerializeField]
        private Animator _bladeAnimator;

        private StateMachineWatcher _stateMachineWatcher;

        /// <summary>
        /// Set once in Initialize; the value -1 stays in place until then.
        /// </summary>
        private int _bladeTrailAnimationHash = -1;

        public override void Initialize()
        {
            _bladeTrailAnimationHash = Animator.StringToHash(BLADE_ANIMATION_NAME);
        }

        public override void Reset()
        {
            base.Reset();

            gameObject.SetActive(true);

            _stateMachineWatcher = _bladeAnimator.GetBehaviour<StateMachineWatcher>();
            _stateMachineWatcher.stateUpdate.Bind(OnStateUpdated);
            // Playing from normalized time 0 on layer 0 restarts the slash from its first frame
            // every time the effect is reset.
            _bladeAnimator.Play(_bladeTrailAnimationHash, 0, 0f);
        }

        public override void Stop()
        {
            base.Stop();

            if (_stateMachineWatcher != null && _stateMachineWatcher.stateUpdate.HasCallback(OnStateUpdated))
                _stateMachineWatcher.stateUpdate.Unbind(OnStateUpdated);
        }

        public override void Pause()
        {
            // A disabled Animator stops evaluating, so the animation holds its current pose and no
            // state updates reach OnStateUpdated.
            if (_bladeAnimator != null)
                _bladeAnimator.enabled = false;
        }

        public override void Resume()
        {
            if (_bladeAnimator != null)
                _bladeAnimator.enabled = true;
        }

        private void OnStateUpdated(Animator animator, AnimatorStateInfo info)
        {
            // The effect ends only when the slash state itself reaches normalized time 1; updates
            // from any other state are ignored.
            if (info.fullPathHash == _bladeTrailAnimationHash && info.normalizedTime >= 1)
                Stop();
        }
    }
}
