/*
 * Checks that the node libraries register their nodes under the expected keys, that the behaviour
 * parser builds trees from registered keys, and that the node editor reads a tree's layout. The
 * test enum symbol and the stance action node are registered by their own loaders, and the parser
 * test loads those loaders before it parses the Stance tree resource. The editor test reads the
 * same resource and fills a one-node graph from it.
 */
using System.Collections.Generic;
using Fentanor.AI.BT.Decorator.Positioning;
using Fentanor.AI.Core.Msa.Module;
using Fentanor.AI.Core.Msa.Module.FSM;
using Fentanor.AI.Core.Msa.Module.Tag;
using Fentanor.AI.FSM;
using Fentanor.AI.FSM.Connection.Math.Numeric;
using Fentanor.Collection;
using Fentanor.Loader;
using Fentanor.NodalEditor;
using Fentanor.Parser;
using FentanorCore.AI.Core.Msa.Module.Behaviour.BehaviourDecorator;
using Xunit;

namespace Tests.Fentanor
{
    public class StanceSymbolEnum : AbstractEnumSymbol
    {
        public override AbstractEnumSymbol Clone()
        {
            // The EnumKey matches the key under which TestSymbolLibrary registers this type, so
            // every clone resolves the same enum.
            return new StanceSymbolEnum { EnumKey = "Tests.Fentanor.StanceSymbolEnum" };
        }
    }

    /// <summary>A game node as 010 writes them: it copies the index of an enum parameter to an output.</summary>
    public class StanceActionNode : ActionBehaviourNode
    {
        public override AbstractBehaviourNode Clone() { return new StanceActionNode(); }
        public override void Start() { }
        /// <summary>
        /// Reads the first parameter as the enum symbol, casts it to StanceSymbolEnum and writes
        /// its current index to output 0; in the parser test that output ends up in the blackboard
        /// under stance with the value 2.
        /// </summary>
        public override void Step() { UpdateData<int>(GetOutputSymbol(0), ((StanceSymbolEnum)AccessData<AbstractEnumSymbol>(GetParametersSymbol(0))).CurrentIndexEnum); }
        /// <summary>
        /// The node completes after one step, so after a single tree update no node is left
        /// current.
        /// </summary>
        public override bool Complete() { return true; }
    }

    public class TestBTLibrary : AbstractBTLoader
    {
        public override void Load() { LoadBTAction("Tests/Stance", new StanceActionNode()); }
    }

    public class TestSymbolLibrary : AbstractSymbolLoader
    {
        public override void Load() { LoadSymbol("Tests.Fentanor.StanceSymbolEnum", new StanceSymbolEnum()); }
    }

    public class LibraryAndParserTests : FentanorTest
    {
        [Fact]
        public void LibrariesRegisterEveryNodeUnderItsKey()
        {
            // Lower bounds for the growing registries, but an exact count of 8 for flavours.
            Assert.True(Provider<ActionBehaviourNode>.instance.keys.Count >= 76);
            Assert.True(Provider<AbstractBehaviourNodeDecorator>.instance.keys.Count >= 6);
            Assert.True(Provider<AbstractFSMAction>.instance.keys.Count >= 67);
            Assert.True(Provider<AbstractFSMConnection>.instance.keys.Count >= 47);
            Assert.Equal(8, Provider<AbstractFSMFlavour>.instance.keys.Count);
            Assert.IsType<TargetOutRangeNodeDecorator>(Provider<AbstractBehaviourNodeDecorator>.instance.Get("Positioning/Target Out Range"));
            Assert.IsType<MoveToStaticFsmAction>(Provider<AbstractFSMAction>.instance.Get("Locomotion/Move [Static]"));
            Assert.IsType<NonEqualNumericFSMConnection<int>>(Provider<AbstractFSMConnection>.instance.Get("Math/Numeric/!Equal [int]"));
            // The logic bool comparison is registered as the same generic connection type as the
            // numeric one, instantiated for bool.
            Assert.IsType<NonEqualNumericFSMConnection<bool>>(Provider<AbstractFSMConnection>.instance.Get("Math/Logic/!Equal [bool]"));
        }

        [Fact]
        public void ParserBuildsTreesFromRegisteredKeysWithEnumSymbols()
        {
            // Both test loaders must run before Parse, because an unregistered action key makes
            // parsing throw, as the last assertion shows.
            new TestBTLibrary().Load();
            new TestSymbolLibrary().Load();
            BehaviourTree tree = BehaviourParser.Parse("Fentanor/BT/Stance");
            // Parse caches the tree in the provider under its resource path.
            Assert.Same(tree, Provider<BehaviourTree>.instance.Get("Fentanor/BT/Stance"));
            Assert.IsType<StanceActionNode>(tree.root);
            // The tree's root is a clone, not the registered prototype.
            Assert.NotSame(Provider<ActionBehaviourNode>.instance.Get("Tests/Stance"), tree.root);

            CreateEnvironment();
            var controller = CreateAgent("Reader", UnityEngine.Vector3.zero);
            // One engine step activates the controller so its agent exists before the tree is
            // initialized for it.
            UnityEngine.EngineLoop.Step();
            var reader = controller.agent;
            tree.InitializeAgent(reader);
            tree.Update(reader);
            Assert.Equal(2, Get<int>(reader, "stance"));
            Assert.Null(tree.GetCurrentNode(reader));

            var unknown = Json.Parser.JSON.CreateFromText("{ \"nodes\": [ { \"action\": \"Nowhere/Node\" } ] }");
            // xUnit's Assert.Throws requires exactly System.Exception, not a subclass, for the
            // unknown action key.
            Assert.Throws<System.Exception>(() => BehaviourParser.ParseBehaviour(unknown));
        }

        [Fact]
        public void NodeEditorReadsATreesLayoutAndContainers()
        {
            var json = Json.Parser.JSON.CreateFromText(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Fentanor/BT/Stance").text);
            var layout = new Graph<Nodable>(true);
            layout.AddNode(new GraphNode<Nodable>(new Nodable()));
            // The order matters: containers are parsed first, then the node's visual data is read
            // against them, and mapping last ties each container's input to the graph node's id.
            Dictionary<int, NodableContainer> containers = VisualNodeCommonParser.ParseContainerData(json);
            VisualNodeCommonParser.ParseVisualData(layout.Nodes[0], json.ToJSONList("nodes")[0], containers);
            VisualNodeCommonParser.MapContainerOnNode(containers, layout);

            Nodable node = layout.Nodes[0].content;
            Assert.Equal(new UnityEngine.Rect(10, 20, 120, 40), node.rect);
            Assert.Equal("reads the stance", node.comments);
            Assert.Equal("Stance", node.container.title);
            Assert.Equal(new UnityEngine.Rect(0, 0, 300, 200), node.container.rect);
            Assert.Equal(layout.Nodes[0].id, node.container.inputs[0].v0);
            Assert.Equal(2, node.container.outputs[0].v1);
        }
    }
}
