using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Collection;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;
using Json.Parser;
using UnityEngine;

namespace Fentanor.Parser
{
    /// <summary>
    /// Reads a behaviour tree from a JSON text asset of the data folder:
    /// { "root": index, "nodes": [ node, ... ] } where a node is either
    /// { "composite": "BehaviourCompositeNode" | "BehaviourDecaNode" | "BehaviourOctaNode" | "BehaviourLambdaNode", "children": [index, ...] }
    /// or { "action": key of BTLibrary, "params": [value, ...], "outputs": [value, ...] },
    /// each with optional "decorators": [ { "key": key, "params": [value, ...] } ] and the editor layout
    /// ("rect", "groupId", "comments"; top-level "containers") read by VisualNodeCommonParser.
    /// Nodes are clones of the prototypes the libraries registered.
    /// </summary>
    public static class BehaviourParser
    {
        /// <summary>
        /// Reads the tree of that resource path and registers it under that name.
        /// </summary>
        public static BehaviourTree Parse(string name)
        {
            // Resources.Load returns null rather than throwing when the path is missing, so the
            // check gives a clear error instead.
            TextAsset asset = Resources.Load<TextAsset>(name);
            if (asset == null) throw new global::System.Exception("No behaviour tree '" + name + "' in the data folder");
            JSON json = JSON.CreateFromText(asset.text);
            BehaviourTree tree = ParseBehaviour(json);
            tree.name = name;
            // Registered under the resource path, so a later lookup by that same string finds this
            // tree.
            Provider<BehaviourTree>.instance.Register(name, tree);
            json.Dispose();
            return tree;
        }

        public static BehaviourTree ParseBehaviour(JSON json)
        {
            var tree = new BehaviourTree();
            List<JSON> nodes = json.ToJSONList("nodes");
            // Every node is created before any child link is made, so a composite may list
            // children that come later in the array.
            for (int i = 0; i < nodes.Count; i++) tree.AddNode(CreateNode(nodes[i]));
            for (int i = 0; i < nodes.Count; i++)
            {
                // Relies on tree.nodes keeping the order of the JSON array, so index i of one is
                // index i of the other.
                BehaviourCompositeNode composite = tree.nodes[i] as BehaviourCompositeNode;
                if (composite == null) continue;
                // Children are indices into "nodes". A node listed under two composites is added
                // to both, and its parent is the last one listed.
                List<int> children = nodes[i].ToIntList("children");
                for (int j = 0; j < children.Count; j++)
                {
                    composite.children.Add(tree.nodes[children[j]]);
                    tree.nodes[children[j]].parent = composite;
                }
            }
            // Without a "root" field the first node is the root. An empty node list leaves root
            // unset.
            if (nodes.Count > 0) tree.root = tree.nodes[json.fields.ContainsKey("root") ? json.ToInt("root") : 0];
            return tree;
        }

        private static AbstractBehaviourNode CreateNode(JSON json)
        {
            AbstractBehaviourNode node;
            // Any node with a "composite" field is a composite. Otherwise "action" must name a
            // registered action node, or Get throws.
            if (json.fields.ContainsKey("composite")) node = CreateComposite(json.ToString("composite"));
            else node = SymbolParser.Get<ActionBehaviourNode>(json.ToString("action")).Clone();
            // A missing "params" or "outputs" field gives an empty list, never null.
            node.parameters = SymbolParser.ParseSymbols(json, "params");
            node.outputs = SymbolParser.ParseSymbols(json, "outputs");
            List<JSON> decorators = json.ToJSONList("decorators");
            for (int i = 0; i < decorators.Count; i++)
            {
                // Get returns the registered prototype itself, so the decorator attached here is
                // its Clone, not the prototype.
                AbstractBehaviourNodeDecorator decorator = SymbolParser.Get<AbstractBehaviourNodeDecorator>(decorators[i].ToString("key")).Clone();
                decorator.parameters = SymbolParser.ParseSymbols(decorators[i], "params");
                node.decorators.Add(decorator);
            }
            return node;
        }

        private static BehaviourCompositeNode CreateComposite(string kind)
        {
            switch (kind)
            {
                case "BehaviourCompositeNode": return new BehaviourCompositeNode();
                case "BehaviourDecaNode": return new BehaviourDecaNode();
                case "BehaviourOctaNode": return new BehaviourOctaNode();
                case "BehaviourLambdaNode": return new BehaviourLambdaNode();
            }
            // The kind must match a case exactly, including letter case.
            throw new global::System.Exception("Unknown composite node '" + kind + "'");
        }
    }
}
