/*
 * Base for pooled effect objects. Start runs Initialize, then Reset, then marks the object
 * initialized, and subclasses supply pause, resume and reset. Stop raises stopped with fxType, and
 * OnDestroy disposes that signal.
 */
using Fentanor.Collections;
using Signal;
using CyneTor.Enum;
using UnityEngine;

namespace CyneTor.UnityComponent.FX
{
    public abstract class AbstractFxBehaviour : MonoBehaviour, IPoolItem
    {
        [HideInInspector] public bool initialized;

        [HideInInspector] public int uniqueId = -1;
        [HideInInspector] public FxEnum fxType = FxEnum.NONE;

        /// <summary>
        /// A negative value means no fixed lifetime; the in-game subclass starts a timer only when
        /// this is above 0.
        /// </summary>
        [HideInInspector] public float lifetime = -1f;

        protected Signal<FxEnum> _stopped = new Signal<FxEnum>();
        public Signal<FxEnum> stopped
        {
            get { return _stopped; }
        }
        
        public void Start()
        {
            // the lifetime asked at the pool's first fetch outlasts the one that Initialize computes, as at the next fetches
            float askedLifetime = lifetime;
            Initialize();
            if (askedLifetime > 0) lifetime = askedLifetime;
            Reset();

            initialized = true;
        }

        public virtual void Stop()
        {
            _stopped.Execute(fxType);
        }
        
        public virtual void OnDestroy()
        {
            _stopped.Dispose();
        }
        
        public abstract void Initialize();

        public abstract void Pause();
        public abstract void Resume();

        public abstract void Reset();
    }
}
