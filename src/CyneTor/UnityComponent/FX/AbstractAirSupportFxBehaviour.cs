/*
 * Base for air support effects placed at the targeted agent plus offset and turned about Y toward
 * dir. Reset stores the placed position in _startingPos and sets _isPlaying, which Stop and Pause
 * clear and Resume sets again. Pause and Resume change only this flag, not the base timer.
 */
using CyneTor.AiModule;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractAirSupportFxBehaviour : AbstractInGameFxBehaviour
    {
        [HideInInspector] public float length;

        [HideInInspector] public Vector3 offset = Vector3.zero;
        [HideInInspector] public Vector3 dir = Vector3.zero;
        
        protected Vector3 _startingPos = Vector3.zero;

        protected float _speed;
        protected bool _isPlaying;

        public override void Reset()
        {
            base.Reset();
            
            transform.localPosition = targetedAgent.actor.position + offset;

            // dir must be flat and of unit length for acos to give the yaw; the sign of the angle
            // comes from x.
            float dot = Vector3.Dot(Vector3.forward, dir);
            float angle = Mathf.Acos(dot) * Mathf.Rad2Deg;
            if (dir.x < 0) angle *= -1;
            
            transform.localRotation = Quaternion.Euler(0f, angle, 0f);

            _startingPos = transform.localPosition;

            _isPlaying = true;
        }

        public override void Stop()
        {
            base.Stop();
            
            _isPlaying = false;
        }

        public override void Pause()
        {
            _isPlaying = false;
        }

        public override void Resume()
        {
            _isPlaying = true;
        }
    }
}
