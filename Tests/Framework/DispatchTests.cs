/*
 * Checks the context's event dispatcher: controllers bound to an event id, a second proxy joining
 * the first context as its slave, hooks on a controller binding, and unbinding. SlaveContext binds
 * its own controller to ScoreEvent.ADD. As a result, one dispatch on the master runs both the
 * slave's controller and the master's AddScoreController, in an order the first test fixes.
 */
using RenleTia;
using RenleTia.Context;
using Valmetec.Controller;
using Xunit;

namespace Tests.Framework
{
    public class DispatchTests : ContextTest
    {
        public class SlaveController : AbstractController
        {
            public override void CreationComplete()
            {
            }

            public override void Reset()
            {
            }

            public override void Execute()
            {
                Journal.lines.Add("Slave.Execute " + GetEvent<ScoreEvent>().content);
            }
        }

        public class SlaveContext : AbstractContext
        {
            public override void Bind()
            {
                // It uses the same id that ScoreContext binds AddScoreController to, so a single
                // ADD dispatch reaches both contexts.
                BindController<SlaveController>(ScoreEvent.ADD);
            }
        }

        public class SlaveContextProxy : AbstractContextProxy
        {
            public override AbstractContext CreateContext()
            {
                return new SlaveContext();
            }
        }

        [Fact]
        public void ControllersRunOnTheirIdWithSlavesFirstAndInitialiseOnce()
        {
            StartProxy<ScoreContextProxy>();
            AbstractContext master = current;
            // The second proxy does not replace the current context; its context is added to the
            // master's slaves.
            StartProxy<SlaveContextProxy>();
            Assert.Same(master, current);
            Assert.IsType<SlaveContext>(Assert.Single(master.slaves));

            // No frame has run, so the start events are not in the journal. Slave controllers run
            // before the master's, and AddScoreController logs CreationComplete only on its first
            // dispatch. The score is 5 + 7 = 12.
            master.dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 5));
            master.dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 7));
            Assert.Equal(new[] { "Slave.Execute 5", "AddScore.CreationComplete", "AddScore.Reset", "AddScore.Execute", "Slave.Execute 7", "AddScore.Reset", "AddScore.Execute" }, Journal.lines);
            Assert.Equal(12, master.models.GetModel<ScoreModel>().score);
        }

        [Fact]
        public void HookFiresOnceWhenItsConditionHoldsAlsoForUnboundIds()
        {
            StartProxy<ScoreContextProxy>();
            int hooked = 0;
            // This hook counts only events whose content is above 1. The hook on 12345 has no
            // condition, and no controller is bound to that id.
            current.GetControllerBinding(ScoreEvent.ADD).Hook(evt => hooked++, evt => ((ScoreEvent)evt).content > 1);
            current.GetControllerBinding(12345).Hook(evt => hooked += 100);

            current.dispatcher.Dispatch(new ScoreEvent(12345, 1));
            current.dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 1));
            // The unbound id fires its hook (+100), while ADD with content 1 fails the condition
            // and adds nothing.
            Assert.Equal(100, hooked);
            current.dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 2));
            current.dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 3));
            // ADD 2 meets the condition and adds 1; ADD 3 adds nothing more because the hook fires
            // once.
            Assert.Equal(101, hooked);
        }

        [Fact]
        public void UnboundControllerStopsRunningAfterTheDispatch()
        {
            StartProxy<ScoreContextProxy>();
            SlaveController controller = new SlaveController();
            current.dispatcher.BindController(ScoreEvent.ADD, controller);
            current.dispatcher.UnbindController(ScoreEvent.ADD, controller);
            current.dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 1));
            current.dispatcher.Dispatch(new ScoreEvent(ScoreEvent.ADD, 2));
            // The controller unbound before the first dispatch still runs for it, logging
            // "Slave.Execute 1", and no longer runs for the second.
            Assert.Equal(new[] { "Slave.Execute 1" }, Journal.lines.FindAll(line => line.StartsWith("Slave")));
        }
    }
}
