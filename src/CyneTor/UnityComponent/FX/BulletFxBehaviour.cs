/*
 * Moves a bullet effect along _dir by integrating a speed curve over time, and stops it once it
 * has covered the target distance.
 */
using CyneTor.Controller;
using CyneTor.Enum;
using CyneTor.Model;
using CyneTor.View;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public class BulletFxBehaviour : AbstractAbilityShotFxBehaviour
    {
        [SerializeField]
        private float _bulletLength;

        [SerializeField]
        private AnimationCurve _bulletSpeedCurve = new AnimationCurve();

        private float _acc;

        private Vector3 _startingPos = Vector3.zero;

        private float _elapsedTime;
        private bool _isPlaying;

        public override void Initialize()
        {
            
        }

        public override void Reset()
        {
            base.Reset();
            // Trimming the distance by the bullet length and starting half a length ahead makes
            // the front tip end at the original distance. Example: with distance 10 and length 1,
            // the centre starts at 0.5 and stops after 9, at 9.5.
            _distance -= _bulletLength;
            _startingPos = transform.localPosition + _dir * _bulletLength * .5f;
            transform.localPosition = _startingPos;
            _acc = 0;
            _elapsedTime = 0;
            _isPlaying = true;
        }

        protected override float ComputeLifetime()
        {
            // Returns no fixed duration; Update ends the effect once the distance is covered.
            return -1;
        }

        private void Update()
        {
            if (_isPlaying)
            {
                // The curve gives the speed at the elapsed time. The last frame can overshoot the
                // distance slightly before stopping.
                _acc += _bulletSpeedCurve.Evaluate(_elapsedTime) * Time.deltaTime;
                Vector3 pos = _startingPos + _dir * _acc;
                transform.localPosition = pos;
                if (_acc >= _distance)
                {
                    _isPlaying = false;
                    Stop();
                }
                else
                {
                    _elapsedTime += Time.deltaTime;
                }
            }
        }

        override public void Pause()
        {
            _isPlaying = false;
        }

        override public void Resume()
        {
            _isPlaying = true;
        }
    }
}
