/*
 * Plays a shield-break animation with a particle burst. The effect stops itself once the Animator
 * reports that the break state has played through a full cycle. The state watcher callback is
 * bound on Reset and unbound on Stop.
 */
using Fentanor.AI.Core.Msa.Module.Animation;
using CyneTor.AiModule;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public sealed class HoldCoverDesactivationFxBehaviour : AbstractHoldFxBehaviour
    {
        private static readonly string BREAK_ANIMATION_NAME = "Base Layer.ShieldBreak_01";

        [SerializeField]
        private Animator _animator;

        private StateMachineWatcher _stateMachineWatcher;

        private int _breakAnimationHash = -1;

        public override void Initialize ()
        {
            // The hash is computed once here and compared against each state update's full path
            // hash. The name therefore has to match the layer and state path in the Animator
            // controller.
            _breakAnimationHash = Animator.StringToHash (BREAK_ANIMATION_NAME);
        }

        public override void Reset()
        {
            base.Reset();

            gameObject.SetActive(true);

            _stateMachineWatcher = _animator.GetBehaviour<StateMachineWatcher>();
            _stateMachineWatcher.stateUpdate.Bind(OnStateUpdated);
            // Playing on layer 0 at normalized time 0 restarts the break animation from its first
            // frame even if it was already playing.
            _animator.Play(_breakAnimationHash, 0, 0f);

            _particleSystem.Play(true);
        }

        public override void Stop()
        {
            base.Stop();

            // Checking HasCallback first lets Stop run more than once, for example once from the
            // callback and again from outside, without unbinding twice.
            if (_stateMachineWatcher != null && _stateMachineWatcher.stateUpdate.HasCallback(OnStateUpdated))
                _stateMachineWatcher.stateUpdate.Unbind(OnStateUpdated);
        }

        private void OnStateUpdated(Animator animator, AnimatorStateInfo info)
        {
            // normalizedTime reaches 1 at the end of the first full play of the state, so the
            // effect ends as soon as the break animation finishes once.
            if (info.fullPathHash == _breakAnimationHash && info.normalizedTime >= 1)
                Stop();
        }
    }
}
