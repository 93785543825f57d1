/*
 * Base for effects shown while the targeted agent holds cover. Reset places the object on the
 * agent. If the agent currently uses a cover smart object, it turns the object to -90 degrees
 * about Y and moves it to that cover's parent position. In both cases it then steps half a unit
 * along its forward axis.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractHoldFxBehaviour : AbstractInGameFxBehaviour
    {
        [SerializeField] protected ParticleSystem _particleSystem;
        
        public override void Reset()
        {
            base.Reset();

            SmartObjectModule smartObjectModule = targetedAgent.GetModule<SmartObjectModule>();
            SmartObject smartObject = smartObjectModule.GetCurrentSmartObject("Cover");

            if (smartObject != null)
            {
                transform.localRotation = Quaternion.Euler(0, -90f, 0);
                transform.localPosition = smartObject.actor.gameObject.transform.parent.position;
            }

            // Runs with or without cover, so an agent outside cover gets the offset from its own
            // position and facing.
            transform.localPosition += transform.forward * 0.5f;
        }

        public override void Stop()
        {
            base.Stop();

            if (_particleSystem != null && _particleSystem.isPlaying) _particleSystem.Stop(true);
        }

        public override void Pause()
        {
            if(_particleSystem.isPlaying) _particleSystem.Pause(true);
        }

        public override void Resume()
        {
            if (_particleSystem.isPaused) _particleSystem.Play(true);
        }
    }
}
