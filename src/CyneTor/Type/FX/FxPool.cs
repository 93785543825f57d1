/*
 * Object pool of instantiated effect prefabs, kept in a first-in, first-out queue. The constructor
 * pre-creates initialCapacity inactive instances, or none with the default of -1. Fetch hands out
 * a queued instance, or instantiates a new one when the queue is empty, and Store deactivates an
 * instance and queues it again. Clear destroys only the queued GameObjects; instances that were
 * fetched and not stored back are left alone.
 */
using System.Collections.Generic;
using CyneTor.Enum;
using CyneTor.UnityComponent.FX;
using UnityEngine;

namespace CyneTor.Type.FX
{
    public class FxPool
    {
        public string fxPrefabPath = string.Empty;

        private Queue<AbstractFxBehaviour> _fxBehaviours = new Queue<AbstractFxBehaviour>();
        private GameObject _fxPrefab;
        private int _initialCapacity;

        // -----------------------------
        public FxPool(FxEnum fxType, string fxPrefabPath, GameObject fxPrefab, int initialCapacity = -1)
        {
            this.fxPrefabPath = fxPrefabPath;

            _fxPrefab = fxPrefab;
            _initialCapacity = initialCapacity;

            // instanciate a group of objects
            AbstractFxBehaviour fx = null;
            for (int i = 0; i < _initialCapacity; i++)
            {
                fx = InternalInstanciate();
                fx.gameObject.SetActive(false);
                _fxBehaviours.Enqueue(fx);
            }
        }

        public void Clear()
        {
            while (_fxBehaviours.Count > 0)
            {
                AbstractFxBehaviour fx = _fxBehaviours.Dequeue();
                // Uses Unity's null checks to skip entries whose objects were already destroyed
                // elsewhere.
                if (fx != null && fx.gameObject != null)
                {
                    Object.Destroy(fx.gameObject);
                }
            }
            _fxBehaviours.Clear();
        }

        public AbstractFxBehaviour Fetch()
        {
            if (_fxBehaviours.Count == 0)
            {
                // A freshly instantiated object comes back active, unlike pooled ones, which were
                // deactivated when queued; Fetch itself never changes the active state.
                _fxBehaviours.Enqueue(InternalInstanciate());
            }
            return _fxBehaviours.Dequeue();
        }

        public void Store(AbstractFxBehaviour fxBehaviour)
        {
            fxBehaviour.gameObject.SetActive(false);
            _fxBehaviours.Enqueue(fxBehaviour);
        }

        private AbstractFxBehaviour InternalInstanciate()
        {
            GameObject go = Object.Instantiate<GameObject>(_fxPrefab, Vector3.zero, Quaternion.identity);
            // The prefab's root must carry an AbstractFxBehaviour; otherwise GetComponent returns
            // null and the next line throws.
            AbstractFxBehaviour fxBehaviour = go.GetComponent<AbstractFxBehaviour>();
            // GetInstanceID gives each live instance a distinct id.
            fxBehaviour.uniqueId = fxBehaviour.gameObject.GetInstanceID();
            return fxBehaviour;
        }
    }
}
