/*
 * Loads an archetype JSON resource, builds its brain, tags, rules and watchers, and registers the
 * result in Provider<Archetype> under its path. A tree or FSM path is parsed only the first time
 * any archetype names it, through a Marker shared by all callers, and later archetypes take the
 * same instance from the provider. Watchers are clones of registered prototypes, and their
 * parameters are written into their data container by reflection. The action, watcher and symbol
 * prototypes must be registered before Parse runs, or the lookups throw.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.Collection;
using Fentanor.Enum;
using Fentanor.Type;
using Json.Parser;
using UnityEngine;

namespace Fentanor.Parser
{
    /// <summary>
    /// Reads an archetype from a JSON text asset of the data folder:
    /// { "bt": [ { "name": tree path, "key", "launchAtStart" } ], "fsm": [ { "name": FSM path, "key", "launchAtStart" } ],
    ///   "tags": [tag, ...], "rules": [ { "name", "priority", "tags": [...], "behaviours": [key, ...] } ],
    ///   "watchers": [ { "key": watcher key, "params": { name: value, ... } } ] }
    /// The trees and FSMs are parsed once each (Marker) and taken from their providers.
    /// </summary>
    public static class ArchetypeParser
    {
        public static Archetype Parse(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            // A missing resource throws instead of returning a partial archetype.
            if (asset == null) throw new global::System.Exception("No archetype '" + path + "' in the data folder");
            JSON json = JSON.CreateFromText(asset.text);
            var archetype = new Archetype { name = path };
            foreach (JSON bt in json.ToJSONList("bt"))
            {
                string name = bt.ToString("name");
                // Register is true only for a path not seen before. The tree parser then registers
                // the tree under this same path, which lets the next line's Get find it.
                if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.BT).Register(name)) BehaviourParser.Parse(name);
                archetype.brain.btBehaviours.Add(new BehaviourBrain.BtBehaviour() { btKey = bt.ToString("key"), tree = Provider<BehaviourTree>.instance.Get(name), launchAtStart = bt.ToBoolean("launchAtStart") });
            }
            foreach (JSON fsm in json.ToJSONList("fsm"))
            {
                string name = fsm.ToString("name");
                // The FSM parser registers the graph under this same path, so the provider lookup
                // on the next line finds it on first and later uses alike.
                if (Marker<MarkerKeyEnum, string>.GetInstance(MarkerKeyEnum.FSM_TO_PARSE).Register(name)) FSMParser.Parse(name);
                archetype.brain.fsmBehaviours.Add(new BehaviourBrain.FsmBehaviour() { fsmKey = fsm.ToString("key"), graph = Provider<FSMGraph>.instance.Get(name), launchAtStart = fsm.ToBoolean("launchAtStart") });
            }
            archetype.tags.AddRange(json.ToStringList("tags"));
            foreach (JSON rule in json.ToJSONList("rules"))
            {
                archetype.rules.Add(new ArchetypeRule { name = rule.ToString("name"), priority = rule.ToInt("priority"), tags = rule.ToStringList("tags"), behaviours = rule.ToStringList("behaviours") });
            }
            // Set is generic, so each parameter needs a closed method built from the type that
            // ParseValue reports. For example, {"float": 2} yields typeof(float) and calls
            // Set<float>(name, 2f).
            var set = typeof(DataContainer).GetMethod("Set");
            foreach (JSON entry in json.ToJSONList("watchers"))
            {
                // Each watcher is cloned, so parameters written below stay on this archetype's
                // copy and do not reach the prototype.
                AbstractArchetypePropertyWatcher watcher = SymbolParser.Get<AbstractArchetypePropertyWatcher>(entry.ToString("key")).Clone();
                JSON parameters = entry.ToJSON("params");
                if (parameters != null)
                {
                    foreach (KeyValuePair<string, object> parameter in parameters.fields)
                    {
                        global::System.Type type;
                        object value = SymbolParser.ParseValue((JSON)parameter.Value, out type);
                        set.MakeGenericMethod(type).Invoke(watcher.parameters, new object[] { parameter.Key, value });
                    }
                }
                archetype.watchers.Add(watcher);
            }
            // The JSON is released only after every field has been read, and the archetype is
            // registered once it is fully built.
            json.Dispose();
            Provider<Archetype>.instance.Register(path, archetype);
            return archetype;
        }
    }
}
