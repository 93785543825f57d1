/*
 * Builds an FSM graph from a JSON resource and registers it in Provider<FSMGraph> under its
 * resource name, where ArchetypeParser looks it up. States are built in one pass and edges in a
 * second, so an edge's target index can refer to a state that appears later in the file. Actions,
 * flavours and connections are clones of registered prototypes, and each clone gets the parameter
 * symbols of its own JSON entry.
 */
using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.Collection;
using Json.Parser;
using UnityEngine;

namespace Fentanor.Parser
{
    /// <summary>
    /// Reads an FSM from a JSON text asset of the data folder:
    /// { "initial": index, "states": [ { "name", "action": key, "params", "outputs",
    ///   "flavours": [ { "key", "params" } ], "edges": [ { "target": index, "connection": key, "params" } ] } ] }
    /// with the keys of FSMLibrary and the values of SymbolParser.
    /// </summary>
    public static class FSMParser
    {
        public static FSMGraph Parse(string name)
        {
            TextAsset asset = Resources.Load<TextAsset>(name);
            // A missing resource throws before anything is registered.
            if (asset == null) throw new global::System.Exception("No FSM '" + name + "' in the data folder");
            JSON json = JSON.CreateFromText(asset.text);
            FSMGraph graph = ParseFSM(json);
            graph.name = name;
            // The graph is registered before the JSON is disposed, so the graph must not depend on
            // the JSON after parsing.
            Provider<FSMGraph>.instance.Register(name, graph);
            json.Dispose();
            return graph;
        }

        public static FSMGraph ParseFSM(JSON json)
        {
            var graph = new FSMGraph();
            List<JSON> states = json.ToJSONList("states");
            for (int i = 0; i < states.Count; i++)
            {
                var state = new FSMState { name = states[i].ToString("name") };
                // A state without an "action" field gets no action assigned here.
                if (states[i].fields.ContainsKey("action"))
                {
                    state.action = SymbolParser.Get<AbstractFSMAction>(states[i].ToString("action")).Clone();
                    state.action.parameters = SymbolParser.ParseSymbols(states[i], "params");
                    state.action.outputs = SymbolParser.ParseSymbols(states[i], "outputs");
                }
                List<JSON> flavours = states[i].ToJSONList("flavours");
                for (int j = 0; j < flavours.Count; j++)
                {
                    AbstractFSMFlavour flavour = SymbolParser.Get<AbstractFSMFlavour>(flavours[j].ToString("key")).Clone();
                    flavour.parameters = SymbolParser.ParseSymbols(flavours[j], "params");
                    state.flavours.Add(flavour);
                }
                graph.AddState(state);
            }
            // Edges are wired only after every state exists, since a target index can point
            // forward in the states list.
            for (int i = 0; i < states.Count; i++)
            {
                List<JSON> edges = states[i].ToJSONList("edges");
                for (int j = 0; j < edges.Count; j++)
                {
                    AbstractFSMConnection connection = SymbolParser.Get<AbstractFSMConnection>(edges[j].ToString("connection")).Clone();
                    connection.parameters = SymbolParser.ParseSymbols(edges[j], "params");
                    // Both the source and target are looked up by their index in the states array,
                    // so the graph's state order must match the file's order.
                    graph.AddEdge(graph.states[i], new FSMEdge { connection = connection, target = graph.states[edges[j].ToInt("target")] });
                }
            }
            // The initial state defaults to index 0 when "initial" is absent. An FSM with no
            // states gets no initial state.
            if (graph.states.Count > 0) graph.initialState = graph.states[json.fields.ContainsKey("initial") ? json.ToInt("initial") : 0];
            return graph;
        }
    }
}
