/*
 * Runs a timed move and a timed colour change together, attached to the targeted agent while
 * playing.
 */
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class BuffDebuffFxBehaviour : AbstractInGameFxBehaviour
    {
        [SerializeField]
        private MoveOverTimeBehaviour _moveOverTimeBehaviour;

        [SerializeField]
        private SingleColorOverTimeBehaviour _singleColorOverTimeBehaviour;

        private IMovableFx _moving = new MovingFx(Vector3.zero);

        public override void Initialize()
        {
            // Lifetime covers whichever sub-behaviour ends last. Example: a move with delay 0.2
            // and lifetime 1 against a colour change with 0 and 1.5 gives 1.5.
            lifetime = Mathf.Max(_moveOverTimeBehaviour.delay + _moveOverTimeBehaviour.lifetime, _singleColorOverTimeBehaviour.delay + _singleColorOverTimeBehaviour.lifetime);
        }

        public override void Reset()
        {
            base.Reset();
            _moveOverTimeBehaviour.Reset();
            _singleColorOverTimeBehaviour.Reset();

            if (_moving != null)
            {
                _moving.Attach(this.gameObject, this.targetedAgent);
            }
        }

        public override void Stop()
        {
            base.Stop();
            // Detach runs only when a target exists, mirroring the Attach call in Reset.
            if (targetedAgent != null)
            {
                _moving.Detach(targetedAgent);
            }
        }

        /// <summary>
        /// Pause and Resume only forward to the two sub-behaviours.
        /// </summary>
        public override void Pause()
        {
            _moveOverTimeBehaviour.Pause();
            _singleColorOverTimeBehaviour.Pause();
        }
        public override void Resume()
        {
            _moveOverTimeBehaviour.Resume();
            _singleColorOverTimeBehaviour.Resume();
        }
    }
}
