// Stand-in for Unity's MonoBehaviour: the messages the player loop sends (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, ...; never Reset) and coroutines started by enumerator or
// by method name.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal bool _onEnableSent;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        internal void Activate()
        {
            if (!_awoken)
            {
                _awoken = true;
                EngineLoop.Send(this, "Awake");
                if (_destroyed) return;
            }
            if (_enabled && !_onEnableSent && _gameObject.activeInHierarchy)
            {
                _onEnableSent = true;
                EngineLoop.Send(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (_onEnableSent)
            {
                _onEnableSent = false;
                EngineLoop.Send(this, "OnDisable");
            }
            if (!_gameObject.activeInHierarchy) StopAllCoroutinesInternal();
        }

        internal void Destroyed()
        {
            StopAllCoroutinesInternal();
            if (_awoken) EngineLoop.Send(this, "OnDestroy");
            EngineLoop._behaviours.Remove(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = EngineLoop.FindMethod(GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        /// <summary>
        /// Nothing here checks that the game object is active; Unity logs an error and returns null
        /// when a coroutine is started on an inactive game object.
        /// </summary>
        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            _coroutines.Add(coroutine);
            EngineLoop._coroutines.Add(coroutine);
            EngineLoop.Advance(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine._routine == routine) coroutine.Finish();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine._methodName == methodName) coroutine.Finish();
            }
        }

        private void StopAllCoroutinesInternal()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray()) coroutine.Finish();
        }
    }
}
