/*
 * Plays a one-shot muzzle flash animation at the targeted agent's weapon bullet anchor and stops
 * itself when the animation state has played through. Reset places the object, binds a
 * state-update callback on the animator's StateMachineWatcher and restarts the state; Stop removes
 * that callback; Pause and Resume toggle the Animator.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;
    using AiModule = CyneTor.AiModule;
    using Enum = CyneTor.Enum;
    using StateMachineWatcher = Fentanor.AI.Core.Msa.Module.Animation.StateMachineWatcher;

    public class MuzzleFlashFxBehaviour : AbstractInGameFxBehaviour {
        [SerializeField]
        private Animator                    _animator;

        /// <summary>
        /// Uses the full path form because it is compared against fullPathHash.
        /// </summary>
        private const string                ANIMATION_NAME      = "Base Layer.MuzzleFlash";

        private AiModule.WeaponFxModule     _weaponFxModule;

        private StateMachineWatcher         _stateMachineWatcher;

        private int                         _animationHash      = -1;

        public Enum.WeaponSlotEnum          weaponSlotType = Enum.WeaponSlotEnum.ACTIVE;

        public override void Initialize() {
            _animationHash = Animator.StringToHash(ANIMATION_NAME);
        }

        public override void Reset() {

            base.Reset();

            _weaponFxModule = targetedAgent.GetModule<AiModule.WeaponFxModule>();

            var gameObject          = _weaponFxModule.GetWeaponBulletAnchor(weaponSlotType);
            // The anchor's world position and rotation are written as local values.
            transform.localPosition = gameObject.transform.position;
            transform.localRotation = gameObject.transform.rotation;
            transform.localScale    = Vector3.one;

            base.gameObject.SetActive(true);

            _stateMachineWatcher = _animator.GetBehaviour<StateMachineWatcher>();
            _stateMachineWatcher.stateUpdate.Bind(OnStateUpdated);

            // Layer 0 at normalized time 0 restarts the state from the beginning, even if it was
            // already playing.
            _animator.Play(_animationHash, 0, 0.0f);
        }

        public override void Stop() {
            
            base.Stop();

            if(_stateMachineWatcher != null && _stateMachineWatcher.stateUpdate.HasCallback(OnStateUpdated)) {
                _stateMachineWatcher.stateUpdate.Unbind(OnStateUpdated);
            }
        }
        
        public override void Pause() {
            if(_animator != null) {
                _animator.enabled = false;
            }
        }

        public override void Resume() {
            if(_animator != null) {
                _animator.enabled = true;
            }
        }

        private void OnStateUpdated(Animator a, AnimatorStateInfo info) {
            // normalizedTime reaches 1 at the end of the first full play of the state; updates for
            // other states are ignored.
            if(info.fullPathHash == _animationHash && info.normalizedTime >= 1.0f) {
                Stop();
            }
        }
    }
}
