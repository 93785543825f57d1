/*
 * Checks that a context proxy binds its context as soon as it is added, and that services, start
 * events, views and timers then follow the frames driven by EngineLoop. Each test starts a
 * ScoreContextProxy through the ContextTest base and steps frames with EngineLoop.Step or
 * RunFrames. It then checks the order of entries in Journal.lines, or counters bound to signals.
 * ContextTest.Dispose resets the loop and the handler after each test, so every test begins with
 * no context.
 */
using RenleTia;
using UnityEngine;
using Valmetec.Model;
using Valmetec.Type;
using Xunit;

namespace Tests.Framework
{
    public class ContextTests : ContextTest
    {
        [Fact]
        public void ProxyBindsAtAwakeAndStartsServicesAndEventsAfterTwoFrames()
        {
            // Adding the proxy component runs its Awake, which creates and binds the context, so
            // the context and its model exist before any frame runs.
            StartProxy<ScoreContextProxy>();
            Assert.IsType<ScoreContext>(current);
            Assert.NotNull(current.models.GetModel<ScoreModel>());

            // Two frames are not yet enough for the service to start; this pins the start-up
            // delay.
            EngineLoop.RunFrames(2);
            Assert.DoesNotContain("ScoreService.Start", Journal.lines);

            // The third frame starts the service and sends both start events, START with 100 and
            // ADD with 1. Each binding runs its own CreationComplete, Reset and Execute, which
            // gives two triples and a score of 100 + 1 = 101.
            EngineLoop.Step();
            Assert.Equal(new[] { "ScoreService.Start", "AddScore.CreationComplete", "AddScore.Reset", "AddScore.Execute", "AddScore.CreationComplete", "AddScore.Reset", "AddScore.Execute" }, Journal.lines);
            Assert.Equal(101, current.models.GetModel<ScoreModel>().score);
        }

        [Fact]
        public void ServiceWaitsForItsModelThenUpdatesEachFrameAndFollowsFocus()
        {
            StartProxy<ScoreContextProxy>();
            EngineLoop.RunFrames(4);
            // Index 0 is ScoreService, the only service ScoreContext binds.
            ScoreService service = (ScoreService)current.services[0];
            // The service has called WaitModel, but ScoreModel is not READY, so ModelsReady has
            // not run and the service is not running.
            Assert.DoesNotContain("ScoreService.ModelsReady", Journal.lines);
            Assert.False(service.running);

            int stateChanges = 0;
            ScoreModel model = service.GetModel<ScoreModel>();
            model.stateChanged.Bind(state => stateChanges++);
            // Two assignments raise stateChanged just once, as the count of 1 checks.
            model.state = ModelState.INITED;
            model.state = ModelState.READY;
            Assert.Equal(1, stateChanges);
            // ModelsReady is reported on the next frame, not inside the state assignment.
            EngineLoop.Step();
            Assert.Contains("ScoreService.ModelsReady", Journal.lines);

            int updates = service.updates;
            EngineLoop.RunFrames(3);
            // While running, the service gets one Update per frame: 3 frames add 3.
            Assert.Equal(updates + 3, service.updates);
            // DONT_UPDATE stops the Update calls, so the counter stays at updates + 3.
            service.updateMode = Valmetec.Service.AbstractService.ServiceUpdateMode.DONT_UPDATE;
            EngineLoop.RunFrames(3);
            Assert.Equal(updates + 3, service.updates);

            // Losing and then regaining focus writes Paused and then Resumed as the last two
            // journal lines.
            EngineLoop.Focus(false);
            EngineLoop.Focus(true);
            Assert.Equal(new[] { "ScoreService.Paused", "ScoreService.Resumed" }, Journal.lines.GetRange(Journal.lines.Count - 2, 2));
        }

        [Fact]
        public void BoundViewInitialisesOnNextLateUpdateOnceItsModelIsReady()
        {
            StartProxy<ScoreContextProxy>();
            EngineLoop.Step();
            ScoreView view = new GameObject("view").AddComponent<ScoreView>();
            // The view gets the current context as soon as it is added, because ScoreContext binds
            // ScoreView.
            Assert.Same(current, view.context);
            EngineLoop.Step();
            Assert.DoesNotContain("ScoreView.InitializationComplete", Journal.lines);

            view.GetModel<ScoreModel>().state = ModelState.READY;
            // Setting READY does not initialise the view at once; InitializationComplete waits for
            // the next step.
            Assert.DoesNotContain("ScoreView.InitializationComplete", Journal.lines);
            EngineLoop.Step();
            Assert.Contains("ScoreView.InitializationComplete", Journal.lines);
        }

        [Fact]
        public void UnboundViewWaitsForItsBinding()
        {
            StartProxy<ScoreContextProxy>();
            // The model is made READY first, so the only thing the view still lacks is its
            // binding.
            current.models.GetModel<ScoreModel>().state = ModelState.READY;
            UnboundView view = new GameObject("view").AddComponent<UnboundView>();
            EngineLoop.RunFrames(2);
            Assert.DoesNotContain("UnboundView.InitializationComplete", Journal.lines);

            // Binding the type after the view exists lets it initialise on the next frame.
            current.BindView<UnboundView>();
            EngineLoop.Step();
            Assert.Contains("UnboundView.InitializationComplete", Journal.lines);
        }

        [Fact]
        public void ViewCreatedBeforeAnyContextWaitsForTheFirstOne()
        {
            ScoreView view = new GameObject("early view").AddComponent<ScoreView>();
            // With no context yet, ContextHandler holds the view in waitingViews.
            Assert.Contains(view, ContextHandler.GetInstance().waitingViews);
            // The first proxy to start hands its context to every waiting view and empties the
            // list.
            StartProxy<ScoreContextProxy>();
            Assert.Same(current, view.context);
            Assert.Empty(ContextHandler.GetInstance().waitingViews);
        }

        [Fact]
        public void TimerTicksLoopsAndStopsOnTheContextClock()
        {
            StartProxy<ScoreContextProxy>();
            int ticks = 0, loops = 0, stops = 0;
            Timer looping = new Timer(0.11f, 0.05f, true);
            looping.ticked.Bind(t => ticks++);
            looping.looped.Bind(t => loops++);
            looping.Start();
            Timer once = new Timer(0.11f, false);
            once.stopped.Bind(t => stops++);
            once.Start();

            // 13 frames of 1/60 s make about 0.217 s. That lets a 0.11 s span end once but not
            // twice, hence one loop for the looping timer and one stop for the one-shot timer.
            EngineLoop.RunFrames(13);
            Assert.True(ticks >= 3, "ticks " + ticks);
            Assert.Equal(1, loops);
            Assert.Equal(1, stops);
            Assert.False(once.isRunning);

            // While paused, 12 more frames add no ticks.
            looping.Pause();
            int pausedTicks = ticks;
            EngineLoop.RunFrames(12);
            Assert.Equal(pausedTicks, ticks);
            looping.Stop();
        }

        /// <summary>
        /// ScoreContext does not bind this view type, so an instance has no context until
        /// BindView&lt;UnboundView&gt; is called.
        /// </summary>
        public class UnboundView : Valmetec.View.AbstractView
        {
            public override void InitializationComplete()
            {
                Journal.lines.Add("UnboundView.InitializationComplete");
            }
        }
    }
}
