/*
 * Tracks the smart object the owner uses in each layer, with at most one per layer key. Use stores
 * an object under a layer and activates its components on the owner. Cease removes it and
 * deactivates them. Each change is announced through the used or ceased signal. Reset and agent
 * removal cease every layer.
 */
using System.Collections.Generic;
using Signal;

namespace Fentanor.AI.Core.Msa.Module
{
    /// <summary>
    /// SmartObjectModule: the smart objects the agent uses, one per layer. Using one activates its
    /// components on the agent (after ceasing the one used in the same layer); ceasing deactivates them.
    /// </summary>
    public class SmartObjectModule : AbstractModule
    {
        private SmartObjectInteractor _interactor = null;

        private Dictionary<string, SmartObject> _current = new Dictionary<string, SmartObject>();

        private Signal<SmartObjectModule, SmartObject> _used = new Signal<SmartObjectModule, SmartObject>();

        private Signal<SmartObjectModule, SmartObject> _ceased = new Signal<SmartObjectModule, SmartObject>();

        public SmartObjectModule(SmartObjectInteractor interactor)
        {
            _interactor = interactor;
        }

        public SmartObjectInteractor interactor { get { return _interactor; } }

        public Signal<SmartObjectModule, SmartObject> used { get { return _used; } }

        public Signal<SmartObjectModule, SmartObject> ceased { get { return _ceased; } }

        public void Use(SmartObject smartObject, string layer = null)
        {
            if (smartObject == null) return;
            // An explicit layer overrides the object's own one, so the same object can be held
            // under several keys if it is used with different layers.
            string key = layer ?? smartObject.layer;
            SmartObject current = GetCurrentSmartObject(key);
            // Using the object already current in that layer does nothing: it is not reactivated
            // and no signal is raised.
            if (current == smartObject) return;
            // The old object is ceased first, so listeners see its ceased signal before the new
            // one's used signal.
            if (current != null) Cease(key);
            _current[key] = smartObject;
            // Passing true makes each component initialize for the owner before it activates.
            smartObject.Activate(_owner, true);
            _used.Execute(this, smartObject);
        }

        public SmartObject Cease(SmartObject smartObject)
        {
            foreach (KeyValuePair<string, SmartObject> pair in _current)
            {
                // The method returns on the first layer holding the object. This stops the
                // enumeration before it can continue over a dictionary that Cease has just
                // changed; an object held in several layers is ceased in only one of them.
                if (pair.Value == smartObject) return Cease(pair.Key);
            }
            return null;
        }

        public SmartObject Cease(string layer)
        {
            SmartObject smartObject = GetCurrentSmartObject(layer);
            if (smartObject == null) return null;
            // The entry is removed before Deactivate and the signal, so handlers already see the
            // layer empty.
            _current.Remove(layer);
            smartObject.Deactivate(_owner);
            _ceased.Execute(this, smartObject);
            return smartObject;
        }

        public SmartObject GetCurrentSmartObject(string layer)
        {
            SmartObject smartObject;
            // A null layer gives null instead of reaching the dictionary lookup, which does not
            // accept null keys.
            return layer != null && _current.TryGetValue(layer, out smartObject) ? smartObject : null;
        }

        public override void Initialize(Environment environment)
        {
        }

        public override void Update(Environment environment)
        {
        }

        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override void Reset()
        {
            // The keys are copied first because Cease removes entries from _current during the
            // loop.
            foreach (string layer in new List<string>(_current.Keys)) Cease(layer);
        }

        internal override void AgentRemoved()
        {
            Reset();
        }

        public override global::System.Type Type()
        {
            return typeof(SmartObjectModule);
        }
    }
}
