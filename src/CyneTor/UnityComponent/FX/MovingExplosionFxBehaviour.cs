/*
 * Extends the explosion effect so it follows the targeted agent, sitting 0.1 units above the
 * agent's position. It attaches on Reset after the base explosion resets, and detaches on Stop.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using CyneTor.AiModule;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class MovingExplosionFxBehaviour : ExplosionFxBehaviour
    {
        protected IMovableFx _moving;

        public override void Initialize()
        {
            base.Initialize();
            _moving = new MovingFx(new Vector3(0f, 0.1f, 0f));
        }

        public override void Reset()
        {
            base.Reset();
            _moving.Attach(this.gameObject, targetedAgent);
        }

        public override void Stop()
        {
            base.Stop();

            // Detaching is skipped when there is no target, so calling Stop before any Reset does
            // not fail on a null target.
            if (_moving != null && targetedAgent != null)
                _moving.Detach(targetedAgent);
        }
    }
}
