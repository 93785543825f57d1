/*
 * Combines an alpha fade and a move animation into one effect that follows the targeted agent,
 * restarting, pausing and resuming both children together.
 */
namespace CyneTor.UnityComponent.FX
{
    using UnityEngine;

    public class ReceivingSMISupportFxBehaviour : AbstractInGameFxBehaviour {

        [SerializeField]
        private AlphaOverTimeBehaviour      _alphaOverTimeBehaviour;
        [SerializeField]
        private MoveOverTimeBehaviour       _moveOverTimeBehaviour;

        private IMovableFx                  _moving                 = new MovingFx(Vector3.zero);

        public override void Initialize () {
            // Lifetime spans the later-ending child: alpha delay 0.2 plus lifetime 1 ends at 1.2,
            // and move delay 0 plus lifetime 1.5 ends at 1.5, so lifetime becomes 1.5.
            lifetime = Mathf.Max(_alphaOverTimeBehaviour.delay + _alphaOverTimeBehaviour.lifetime, _moveOverTimeBehaviour.delay + _moveOverTimeBehaviour.lifetime);
        }

        public override void Reset() {

            base.Reset();

            _alphaOverTimeBehaviour.Reset ();
            _moveOverTimeBehaviour.Reset();

            _moving.Attach(gameObject, targetedAgent);
        }

        public override void Stop() {

            base.Stop();

            if (targetedAgent != null) {
                _moving.Detach (targetedAgent);
            }
        }

        public override void Pause () {
            // Only the two children are paused; each one's clock stops advancing.
            _alphaOverTimeBehaviour.Pause();
            _moveOverTimeBehaviour.Pause();
        }

        public override void Resume () {
            _alphaOverTimeBehaviour.Resume();
            _moveOverTimeBehaviour.Resume();
        }
    }
}
