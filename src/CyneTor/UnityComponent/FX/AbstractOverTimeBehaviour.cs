/*
 * Runs a timed animation on a mesh: Update counts off delay, then calls the subclass's
 * InternalUpdate each frame until the elapsed time reaches lifetime, optionally deactivating the
 * object. Start caches the MeshRenderer and a MaterialPropertyBlock before the first Initialize,
 * so subclasses can set per-renderer shader values. Reset rewinds the clock; Pause and Resume stop
 * and restart it.
 */
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    [RequireComponent(typeof(MeshFilter))]
    [RequireComponent(typeof(MeshRenderer))]
    public abstract class AbstractOverTimeBehaviour : MonoBehaviour {

        [SerializeField] public  float   lifetime       = 1.0f;
        [SerializeField] public  float   delay          = 0.0f;
        [SerializeField]        public  bool    hideAtTheEnd    = true;
        
        protected MaterialPropertyBlock _propertyBlock;
        protected MeshRenderer          _renderer;
        protected float                 _elapsedTime    = 0.0f;
        protected bool                  _started        = false;

        private bool                    _isPaused       = false;

        //=========================================================================================
        //  SHADERS ANIMATION UPDATES
        //-----------------------------------------------------------------------------------------
        protected abstract void Initialize ();
        protected abstract void InternalUpdate ();

        //=========================================================================================
        //  ANIMATION SYSTEM VIRTUAL METHODS
        //-----------------------------------------------------------------------------------------
        private void Start() {
            _renderer = GetComponent<MeshRenderer>();
            _propertyBlock = new MaterialPropertyBlock();
            // Copies whatever values the renderer already carries, so the cached block starts from
            // them.
            _renderer.GetPropertyBlock(_propertyBlock);
            
            Initialize();
        }

        public void Reset() {
            _started = false;
            _elapsedTime = 0.0f;

            // Both are null until Start has run, and Start then calls Initialize itself.
            if(_renderer != null && _propertyBlock != null) {
                Initialize();
            }
            gameObject.SetActive(true);
        }

        public void Pause() {
            _isPaused = true;
        }

        public void Resume() {
            _isPaused = false;
        }
        private void Update() {

            if(!_isPaused) {
                if(_started) {

                    InternalUpdate ();

                    // InternalUpdate has already run with this elapsed value, so the last frame is
                    // evaluated at or past lifetime before the effect stops.
                    if(_elapsedTime >= lifetime) {
                        _started = false;
                        if(hideAtTheEnd) {
                            gameObject.SetActive(false);
                        }
                    }else {
                        _elapsedTime += Time.deltaTime;
                    }
                }
                else {

                    if(_elapsedTime >= delay) {
                        _started        = true;
                        // The overshoot past delay is kept: with delay 0.5 and 0.2 s frames,
                        // elapsed goes 0.2, 0.4, 0.6, then the effect starts at 0.1, and
                        // InternalUpdate first runs on the next frame.
                        _elapsedTime    = _elapsedTime - delay;
                    }
                    else {
                        _elapsedTime += Time.deltaTime;
                    }
                }
            }
        }
    }
}
