/*
 * Taunt status effect that stops itself when the agent's taunt ends. Reset subscribes to the
 * status module's end event, and Stop unsubscribes if the handler is still bound.
 */
using CyneTor.AiModule;
using CyneTor.Enum;

namespace CyneTor.UnityComponent.FX {
    public class TauntedFxBehaviour : AbstractStatusFxBehaviour {
        public TauntedFxBehaviour() : base() { }

        public override void Reset() {
            base.Reset ();
            _statusModule.statusEnded.Bind (OnStatusEnded);
        }

        public override void Stop() {
            base.Stop ();
            if (_statusModule != null && _statusModule.statusEnded.HasCallback(OnStatusEnded)) {
                _statusModule.statusEnded.Unbind (OnStatusEnded);
            }
        }

        #region Event Handler

        private void OnStatusEnded(StatusModule module, StatusEnum statusType) {
            // Endings of other statuses are ignored.
            if (statusType == StatusEnum.TAUNT) {
                Stop ();
            }
        }

        #endregion
    }
}
