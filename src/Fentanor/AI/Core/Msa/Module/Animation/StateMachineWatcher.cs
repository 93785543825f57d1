/*
 * Relays an animator state's per-frame update and its exit to whatever is bound to its two
 * signals, as (animator, state info), dropping the layer index. AnimationModule finds it on each
 * animator with GetBehaviour and binds its exit handler to stateExit.
 */
using UnityEngine;

namespace Fentanor.AI.Core.Msa.Module.Animation
{
    /// <summary>
    /// StateMachineWatcher tells when an animator's states are updated and left.
    /// </summary>
    public class StateMachineWatcher : StateMachineBehaviour
    {
        private global::Signal.Signal<Animator, AnimatorStateInfo> _stateUpdate = new global::Signal.Signal<Animator, AnimatorStateInfo>();

        private global::Signal.Signal<Animator, AnimatorStateInfo> _stateExit = new global::Signal.Signal<Animator, AnimatorStateInfo>();

        public global::Signal.Signal<Animator, AnimatorStateInfo> stateUpdate { get { return _stateUpdate; } }

        public global::Signal.Signal<Animator, AnimatorStateInfo> stateExit { get { return _stateExit; } }

        /// <summary>
        /// Called for every frame the state is active, so stateUpdate listeners run at frame rate.
        /// </summary>
        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _stateUpdate.Execute(animator, stateInfo);
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            _stateExit.Execute(animator, stateInfo);
        }
    }
}
