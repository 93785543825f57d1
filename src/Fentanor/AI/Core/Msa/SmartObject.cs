/*
 * Represents an object of the scene that agents use. It has an id, a name, a layer, a radius, an
 * optional GameObject plus an offset for its position, a data container and an ordered list of
 * components. Activate and Deactivate walk the components in the order they were added, for one
 * agent. SmartObjectModule calls them when the object is used or ceased.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.SmartObjectComponent;
using Fentanor.Collection;
using Signal;
using UnityEngine;

namespace Fentanor.AI.Core.Msa
{
    /// <summary>
    /// SmartObject: an object of the scene that agents use (a cover, a weapon, a door). Its components
    /// act on the agent that uses it: activated when used, deactivated when ceased.
    /// </summary>
    public class SmartObject
    {
        /// <summary>
        /// The counter is static and shared by all smart objects, so ids start at 1 and rise by one
        /// per instance in creation order.
        /// </summary>
        private static uint _nextId = 1;

        private uint _id = _nextId++;

        private string _name = "";

        private string _key = "";

        private float _radius = 0f;

        private Vector3 _offset = Vector3.zero;

        private GameObject _actor = null;

        private DataContainer _data = new DataContainer();

        private List<AbstractSmartObjectComponent> _components = new List<AbstractSmartObjectComponent>();

        private Signal<SmartObject, AbstractSmartObjectComponent> _componentAdded = new Signal<SmartObject, AbstractSmartObjectComponent>();

        public string layer = "";

        public bool isStatic = false;

        public Environment environment = null;

        public SmartObject(string name, string layer, float radius, GameObject go, Vector3 offset, string key)
        {
            _name = name;
            this.layer = layer;
            _radius = radius;
            _actor = go;
            _offset = offset;
            _key = key;
        }

        public uint id { get { return _id; } }

        public string name { get { return _name; } }

        public string key { get { return _key; } }

        public float radius { get { return _radius; } }

        public GameObject actor { get { return _actor; } }

        public DataContainer data { get { return _data; } }

        public Vector3 position
        {
            get
            {
                // Without a GameObject, the offset itself is the position.
                return _actor != null ? _actor.transform.position + _offset : _offset;
            }
        }

        public Signal<SmartObject, AbstractSmartObjectComponent> componentAdded { get { return _componentAdded; } }

        public void AddComponent(AbstractSmartObjectComponent component)
        {
            // The same component can be added more than once; componentAdded is raised after the
            // component is in the list.
            _components.Add(component);
            _componentAdded.Execute(this, component);
        }

        public T GetComponent<T>() where T : AbstractSmartObjectComponent
        {
            for (int i = 0; i < _components.Count; i++)
            {
                // The first component of type T or a subtype of T is returned, so when several
                // match, only the earliest added one is found.
                if (_components[i] is T) return (T)_components[i];
            }
            return null;
        }

        public bool HasComponent<T>() where T : AbstractSmartObjectComponent
        {
            return GetComponent<T>() != null;
        }

        /// <summary>
        /// Activates the components on the agent, initializing them for it first when asked.
        /// </summary>
        public void Activate(Agent agent, bool initialize)
        {
            for (int i = 0; i < _components.Count; i++)
            {
                // A component whose Initialize returns false is not activated, but the loop goes
                // on with the rest. With initialize false, every component is activated.
                if (initialize && !_components[i].Initialize(agent)) continue;
                _components[i].Activate(agent);
            }
        }

        public void Deactivate(Agent agent)
        {
            // Every component is deactivated, including any that were skipped at activation.
            for (int i = 0; i < _components.Count; i++) _components[i].Deactivate(agent);
        }
    }
}
