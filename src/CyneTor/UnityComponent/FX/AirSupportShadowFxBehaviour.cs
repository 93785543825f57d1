/*
 * Slides a projector shadow along dir at a constant speed so it covers length in exactly lifetime,
 * then stops itself.
 */
using CyneTor.AiModule;
using UnityEngine;
namespace CyneTor.UnityComponent.FX
{
    public class AirSupportShadowFxBehaviour : AbstractAirSupportFxBehaviour
    {
        [SerializeField]
        private Projector _projector;

        override public void Initialize()
        {

        }

        override public void Reset()
        {
            base.Reset();
            // Example: length 20 over a lifetime of 4 gives 5 units per second.
            _speed = length / lifetime;
        }

        // Update is called once per frame
        public void Update()
        {
            if (_isPlaying)
            {
                Vector3 pos = transform.position;
                pos += dir * _speed * Time.deltaTime;
                transform.position = pos;
                if (Vector3.SqrMagnitude(pos - _startingPos) >= length * length)
                {
                    Stop();
                }
            }
        }
    }
}
