using System.Collections.Generic;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.Collection;
using Fentanor.NodalEditor;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;
using GalsaVex.Tools.NodeEditor;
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
        private static Dictionary<BehaviourTree, Graph<Nodable>> _layouts = new Dictionary<BehaviourTree, Graph<Nodable>>();

        /// <summary>
        /// Reads the tree of that resource path and registers it under that name.
        /// </summary>
        public static BehaviourTree Parse(string name)
        {
            TextAsset asset = Resources.Load<TextAsset>(name);
            if (asset == null) throw new global::System.Exception("No behaviour tree '" + name + "' in the data folder");
            JSON json = JSON.CreateFromText(asset.text);
            BehaviourTree tree = ParseBehaviour(json);
            tree.name = name;
            Provider<BehaviourTree>.instance.Register(name, tree);
            json.Dispose();
            return tree;
        }

        public static BehaviourTree ParseBehaviour(JSON json)
        {
            var tree = new BehaviourTree();
            List<JSON> nodes = json.ToJSONList("nodes");
            for (int i = 0; i < nodes.Count; i++) tree.AddNode(CreateNode(nodes[i]));
            for (int i = 0; i < nodes.Count; i++)
            {
                BehaviourCompositeNode composite = tree.nodes[i] as BehaviourCompositeNode;
                if (composite == null) continue;
                List<int> children = nodes[i].ToIntList("children");
                for (int j = 0; j < children.Count; j++)
                {
                    composite.children.Add(tree.nodes[children[j]]);
                    tree.nodes[children[j]].parent = composite;
                }
            }
            if (nodes.Count > 0) tree.root = tree.nodes[json.fields.ContainsKey("root") ? json.ToInt("root") : 0];
            if (nodes.Count > 0 && nodes[0].fields.ContainsKey("rect")) _layouts[tree] = ParseLayout(json, nodes, tree);
            return tree;
        }

        /// <summary>
        /// The editor layout of a parsed tree (null when its file has none): a node per tree node, bound to
        /// its children.
        /// </summary>
        public static Graph<Nodable> GetLayout(BehaviourTree tree)
        {
            Graph<Nodable> layout;
            return _layouts.TryGetValue(tree, out layout) ? layout : null;
        }

        private static AbstractBehaviourNode CreateNode(JSON json)
        {
            AbstractBehaviourNode node;
            if (json.fields.ContainsKey("composite")) node = CreateComposite(json.ToString("composite"));
            else node = SymbolParser.Get<ActionBehaviourNode>(json.ToString("action")).Clone();
            node.parameters = SymbolParser.ParseSymbols(json, "params");
            node.outputs = SymbolParser.ParseSymbols(json, "outputs");
            List<JSON> decorators = json.ToJSONList("decorators");
            for (int i = 0; i < decorators.Count; i++)
            {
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
            throw new global::System.Exception("Unknown composite node '" + kind + "'");
        }

        private static Graph<Nodable> ParseLayout(JSON json, List<JSON> nodes, BehaviourTree tree)
        {
            var layout = new Graph<Nodable>(true);
            Dictionary<int, NodableContainer> containers = json.fields.ContainsKey("containers") ? VisualNodeCommonParser.ParseContainerData(json) : new Dictionary<int, NodableContainer>();
            for (int i = 0; i < nodes.Count; i++)
            {
                var node = new GraphNode<Nodable>(new Nodable());
                layout.AddNode(node);
                VisualNodeCommonParser.ParseVisualData(node, nodes[i], containers);
            }
            for (int i = 0; i < tree.nodes.Count; i++)
            {
                BehaviourCompositeNode composite = tree.nodes[i] as BehaviourCompositeNode;
                for (int j = 0; composite != null && j < composite.children.Count; j++)
                {
                    layout.BindNodes(layout.Nodes[i], layout.Nodes[composite.children[j].id], 1f, new NodeConnection(j));
                }
            }
            VisualNodeCommonParser.MapContainerOnNode(containers, layout);
            return layout;
        }
    }
}
