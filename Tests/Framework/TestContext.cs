/*
 * Shared fixtures for the framework tests: the journal, a score model, event, controller, service,
 * view, start extension, context and proxy, plus the ContextTest base. ScoreContext binds all of
 * them and plugs StartExtension. A started proxy therefore sends START with 100 from the extension
 * and ADD with 1 from the context, and AddScoreController adds both to ScoreModel.score. Parallel
 * tests are turned off because Journal, the engine loop and ContextHandler are static state shared
 * by all tests.
 */
using System.Collections.Generic;
using System.Reflection;
using Fentanor.AI.Core.Msa;
using RenleTia;
using RenleTia.Context;
using UnityEngine;
using Valmetec.Controller;
using Valmetec.Event;
using Valmetec.Model;
using Valmetec.Service;
using Valmetec.View;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Framework
{
    /// <summary>What the test contexts, controllers, services and views record, in order.</summary>
    public static class Journal
    {
        /// <summary>
        /// One static list for all tests; the ContextTest constructor clears it.
        /// </summary>
        public static readonly List<string> lines = new List<string>();
    }

    public class ScoreModel : AbstractStateModel
    {
        public int score;
    }

    public class ScoreEvent : ValmetecEvent<int>
    {
        /// <summary>
        /// Each id comes from EventIdProvider when the type is initialised, so ADD and START are
        /// distinct ids, and the same controller type can have a separate binding on each.
        /// </summary>
        public static readonly int ADD = EventIdProvider.GetNextId("ScoreEvent.ADD");
        public static readonly int START = EventIdProvider.GetNextId("ScoreEvent.START");

        public ScoreEvent(int id, int content) : base(id, content)
        {
        }
    }

    public class AddScoreController : AbstractController
    {
        public override void CreationComplete()
        {
            Journal.lines.Add("AddScore.CreationComplete");
        }

        public override void Reset()
        {
            Journal.lines.Add("AddScore.Reset");
        }

        public override void Execute()
        {
            // Adds the event's content to the score: START 100 plus ADD 1 give the 101 that the
            // start-up test expects.
            GetModel<ScoreModel>().score += GetEvent<ScoreEvent>().content;
            Journal.lines.Add("AddScore.Execute");
        }
    }

    public class ScoreService : AbstractService
    {
        public int updates;

        public override void Start()
        {
            Journal.lines.Add("ScoreService.Start");
            // ModelsReady is held back until ScoreModel reaches READY.
            WaitModel<ScoreModel>();
        }

        public override void ModelsReady()
        {
            Journal.lines.Add("ScoreService.ModelsReady");
        }

        public override void Update()
        {
            updates++;
        }

        public override void Paused()
        {
            Journal.lines.Add("ScoreService.Paused");
        }

        public override void Resumed()
        {
            Journal.lines.Add("ScoreService.Resumed");
        }

        public override void Destroy()
        {
        }
    }

    public class ScoreView : AbstractView
    {
        public override void Initialize()
        {
            // InitializationComplete is held back in the same way until ScoreModel is READY.
            WaitModel<ScoreModel>();
        }

        public override void InitializationComplete()
        {
            Journal.lines.Add("ScoreView.InitializationComplete");
        }
    }

    public class StartExtension : AbstractContextExtension
    {
        public override void BindExtensionModels()
        {
        }

        public override void BindExtensionControllers()
        {
            // START is bound here rather than in ScoreContext, so the extension's start event is
            // handled by its own binding.
            BindController<AddScoreController>(ScoreEvent.START);
        }

        public override void BindExtensionServices()
        {
        }

        public override void DispatchStartEvents(Valmetec.EventDispatcher.Dispatcher dispatcher)
        {
            dispatcher.Dispatch(new ScoreEvent(ScoreEvent.START, 100));
        }
    }

    public class ScoreContext : AbstractContext
    {
        public override void Bind()
        {
            BindModel<ScoreModel>();
            BindService<ScoreService>();
            BindController<AddScoreController>(ScoreEvent.ADD);
            BindView<ScoreView>();
            PlugExtension(new StartExtension());
        }

        public override void DispatchStartEvents()
        {
            dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 1));
        }
    }

    public class ScoreContextProxy : AbstractContextProxy
    {
        public override AbstractContext CreateContext()
        {
            return new ScoreContext();
        }
    }

    /// <summary>Base of the tests that start contexts: each test ends with every object destroyed.</summary>
    public abstract class ContextTest : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with an empty journal.
        /// </summary>
        protected ContextTest()
        {
            Journal.lines.Clear();
        }

        protected static T StartProxy<T>() where T : Component
        {
            // AddComponent runs the proxy's Awake at once, which creates and binds its context.
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }

        protected static AbstractContext current
        {
            get { return ContextHandler.GetInstance().CurrentContext; }
        }

        /// <summary>
        /// Runs after each test: it resets the engine loop, restores 60 frames a second and resets
        /// the handler's singleton model.
        /// </summary>
        public void Dispose()
        {
            EngineLoop.Reset();
            EngineLoop.frameDuration = 1f / 60f;
            ContextHandler.GetInstance().ResetSingletonModel();
            // the next test is a new application: the AI's environment manager starts without listeners too
            typeof(EnvironmentManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new EnvironmentManager());
        }
    }
}
