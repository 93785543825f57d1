/*
 * Routes events by integer id to bound controllers, one-shot hooks and signal callbacks. Binding
 * and unbinding controllers are queued and take effect only inside Dispatch, so the lists do not
 * change while controllers run. Dispatch forwards the event to slave dispatchers, merges pending
 * additions, fires matching hooks, executes the controllers and then applies pending removals.
 * BroadcastDown reaches only the signal callbacks, slaves first, and Dispose tears down signals,
 * controller lists and slaves recursively.
 */
using System;
using System.Collections.Generic;
using Signal;
using Valmetec.Controller;
using RenleTia;
using Valmetec.Event;
using UnityEngine;

namespace Valmetec.EventDispatcher
{
    public class Dispatcher
    {
        /// <summary>
        ///  bind event to a callback and/or to a controller
        /// </summary>
        private Dictionary<int, List<AbstractController>> _keyToController = new Dictionary<int, List<AbstractController>>();

        /// <summary>
        ///  bind event to a callback and/or to a controller
        /// </summary>
        public Dictionary<int, List<AbstractController>> keyToController
        {
            get { return _keyToController; }
        }

        /// <summary>
        /// Controllers waiting to be added to or removed from _keyToController; CheckKey creates
        /// these lists together with the live one, so all three share the same keys.
        /// </summary>
        private Dictionary<int, List<AbstractController>> _keyToAddController = new Dictionary<int, List<AbstractController>>();
        private Dictionary<int, List<AbstractController>> _keyToRemoveController = new Dictionary<int, List<AbstractController>>();

        /// <summary>
        /// Hook callbacks and their optional conditions are parallel lists: index i in one belongs
        /// to index i in the other.
        /// </summary>
        private Dictionary<int, List<AbstractContext.HookCallback>> _keyToHookcallback = new Dictionary<int, List<AbstractContext.HookCallback>>();
        private Dictionary<int, List<AbstractContext.HookSceneFunction>> _keyToHookSceneCondition = new Dictionary<int, List<AbstractContext.HookSceneFunction>>();

        private Dictionary<int, Signal<IEvent>> _keyToCallback = new Dictionary<int, Signal<IEvent>>();
        
        /// <summary>
        ///  bind event to a callback
        ///  the callback need to be taken insight the inArgs
        /// </summary>
        public Dictionary<int, Signal<IEvent>> keyToCallback
        {
            get { return _keyToCallback; }
        }

        /// <summary>
        /// Child dispatchers that receive every Dispatch and BroadcastDown before this dispatcher
        /// handles the event.
        /// </summary>
        private List<Dispatcher> _slaves = new List<Dispatcher>();
        internal List<Dispatcher> slaves
        {
            get { return _slaves; }
        }

        private HashSet<string> _loadedScene = new HashSet<string>();

        /// <summary>
        /// Creates a key's signal and all three controller lists at once, so any code that indexes
        /// one of them by a key seen here finds an entry.
        /// </summary>
        private void CheckKey(int key)
        {
            if (!_keyToCallback.ContainsKey(key))
            {
                _keyToCallback[key] = new Signal<IEvent>();
                _keyToController[key] = new List<AbstractController>();

                _keyToAddController[key] = new List<AbstractController>();
                _keyToRemoveController[key] = new List<AbstractController>();
            }
        }

        [Obsolete("BindCallback will be removed in future version")]
        public void BindCallback(int key, Action<IEvent> callback)
        {
            CheckKey(key);
            _keyToCallback[key].Bind(callback);
        }

        public void BindController(int key, AbstractController controller)
        {
            CheckKey(key);
            // The controller is not live until the next Dispatch merges it, so binding during
            // Execute does not change the list being iterated.
            _keyToAddController[key].Add(controller);
        }

        [Obsolete("BindCallback will be removed in future version")]
        public void UnbindCallback(int key, Action<IEvent> callback)
        {
            CheckKey(key);
            if (_keyToCallback[key].HasCallback(callback)) _keyToCallback[key].Unbind(callback);
        }

        public void UnbindController(int key, AbstractController controller)
        {
            CheckKey(key);
            // The removal is queued until the end of a Dispatch that gets past the early return
            // for unhandled keys.
            _keyToRemoveController[key].Add(controller);
        }
        
        public void AddHook(int key, AbstractContext.HookCallback callback, AbstractContext.HookSceneFunction fct)
        {
            // Hooks do not go through CheckKey, so a key may have hooks without having controller
            // lists.
            if (!_keyToHookcallback.ContainsKey(key))
            {
                _keyToHookcallback[key] = new List<AbstractContext.HookCallback>();
                _keyToHookSceneCondition[key] = new List<AbstractContext.HookSceneFunction>();
            }
            _keyToHookcallback[key].Add(callback);
            _keyToHookSceneCondition[key].Add(fct);
        }

        public void Dispose()
        {
            foreach (Signal<IEvent> signal in _keyToCallback.Values)
                signal.Dispose();
            _keyToCallback.Clear();
            _keyToController.Clear();

            _keyToAddController.Clear();
            _keyToRemoveController.Clear();
            foreach(Dispatcher dispatcher in _slaves )
            {
                dispatcher.Dispose();
            }
            _slaves.Clear();
        }

        public void Dispatch(IEvent evt)
        {
            int key = evt.id;
            for (int i = 0; i < _slaves.Count; ++i)
            {
                // Slaves share this dispatcher's loaded-scene set instead of keeping their own.
                _slaves[i]._loadedScene = _loadedScene;
                _slaves[i].Dispatch(evt);
            }
            
            // Pending additions are merged for every key, not only the key being dispatched.
            foreach (int k in _keyToAddController.Keys)
            {
                foreach (AbstractController controller in _keyToAddController[k])
                    _keyToController[k].Add(controller);
                _keyToAddController[k].Clear();
            }

            // Returning here also leaves queued removals in place for a later dispatch.
            if (!_keyToController.ContainsKey(key) && !_keyToHookcallback.ContainsKey(key))
            {
                return;
            }
            if (_keyToHookcallback.ContainsKey(key))
            {
                List<int> removeCallback = new List<int>();
                for (int i = 0; i < _keyToHookcallback[evt.id].Count; ++i)
                {
                    AbstractContext.HookSceneFunction fct = _keyToHookSceneCondition[key][i];
                    bool res = true;
                    // A null condition always lets the hook fire.
                    if (fct != null) res = fct(evt);
                    if (res)
                    {
                        _keyToHookcallback[key][i].Invoke(evt);
                        // Inserting at the front keeps the indices in descending order, so
                        // removing them in turn never shifts a later target. Example: if hooks 0
                        // and 2 fire, the list is [2, 0], and removing 2 then 0 leaves the
                        // original hook 1.
                        removeCallback.Insert(0, i);
                    }                        
                }

                for (int i = 0; i < removeCallback.Count; ++i)
                {
                    _keyToHookcallback[key].RemoveAt(removeCallback[i]);
                    _keyToHookSceneCondition[key].RemoveAt(removeCallback[i]);
                }

                // Dropping an emptied key lets the early return apply again when no controllers
                // are bound to it.
                if (_keyToHookcallback[evt.id].Count == 0)
                {
                    _keyToHookcallback.Remove(key);
                    _keyToHookSceneCondition.Remove(key);
                }
            }

            List<AbstractController> controllers = _keyToController.ContainsKey(key) ? _keyToController[key] : new List<AbstractController>();
            for (int i = 0; i < controllers.Count; ++i)
            {
                AbstractController controller = controllers[i];
                // A controller is initialized on its first event, then reset and given the event
                // before Execute runs.
                if (!controller.initialized) controller.Initialize();
                controller.Reset();
                controller.evt = evt;
                controller.Execute();
            }

            foreach (int k in _keyToRemoveController.Keys)
            {
                foreach (AbstractController controller in _keyToRemoveController[k])
                {
                    // IndexOf finds only the first occurrence, so a controller bound twice needs
                    // two unbinds; controllers that are not found are skipped.
                    int index = _keyToController[k].IndexOf(controller);
                    if (index == -1)
                        continue;
                    _keyToController[k].RemoveAt(index);
                }
                _keyToRemoveController[k].Clear();
            }
        }

        public void BroadcastDown(IEvent evt)
        {
            for (int i = 0; i < _slaves.Count; ++i)
            {
                _slaves[i].BroadcastDown(evt);
            }

            // Only signal callbacks are reached here; controllers and hooks do not receive
            // broadcasts.
            if (!_keyToCallback.ContainsKey(evt.id))
            {
                return;
            }
            _keyToCallback[evt.id].Execute(evt);
        }
    }
}
