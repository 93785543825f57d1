/*
 * Checks library pieces the framework rests on. These are Signal's handling of changes made during
 * execution and of duplicates, ZaltazoLogger's storage by provider and type, the application state
 * history extension driven by ApplicationStateEvent, and ValmetecDebug's filtered log file. The
 * state test builds a small graph of four states and follows it through change and restore events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Signal;
using ValmetecHistory.Event;
using ValmetecHistory.Model;
using Valmetec.Debug;
using Xunit;
using Zaltazo.Logger;

namespace Tests.Framework
{
    public class LibraryTests : ContextTest
    {
        [Fact]
        public void SignalDefersBindingsMadeDuringExecutionAndRefusesDuplicates()
        {
            var signal = new Signal<int>();
            var seen = new List<string>();
            Action<int> late = v => seen.Add("late " + v);
            Action<int> first = null;
            // The handler unbinds itself and binds late while the signal runs. These changes apply
            // after the current Execute, so Execute(1) reaches only first and Execute(2) reaches
            // only late.
            first = v =>
            {
                seen.Add("first " + v);
                signal.Unbind(first);
                signal.Bind(late);
            };
            signal.Bind(first);
            signal.Execute(1);
            signal.Execute(2);
            Assert.Equal(new[] { "first 1", "late 2" }, seen);
            // Binding a listener that is already bound throws, and so does unbinding one that is
            // no longer bound.
            Assert.Throws<Exception>(() => signal.Bind(late));
            Assert.Throws<Exception>(() => signal.Unbind(first));
        }

        [Fact]
        public void LoggerStoresMessagesPerProviderAndType()
        {
            var received = new List<LogMessage>();
            Action<LogMessage> listener = received.Add;
            ZaltazoLogger.logMessageReceived.Bind(listener);
            UnityEngine.EngineLoop.Step();
            ZaltazoLogger.PushWarning("Fentanor", "BEHAVIOUR", "title", "careful");
            ZaltazoLogger.PushError("Fentanor", "BEHAVIOUR", "title", "broken");
            // An engine message goes to the "LogSystem" provider as EXCEPTION, with the stack
            // joined after a line break. It is the third message the listener receives.
            ZaltazoLogger.ReinterpredUnityDebug("engine said", "stack", UnityEngine.LogType.Exception);
            ZaltazoLogger.logMessageReceived.Unbind(listener);

            List<LogMessage> behaviour = ZaltazoLogger.GetProvider("Fentanor").log["BEHAVIOUR"];
            Assert.Equal(Zaltazo.Logger.LogLevel.WARNING, behaviour[behaviour.Count - 2].logLevel);
            // No frame runs between the push and this check, so the stored time still equals
            // realtimeSinceStartup.
            Assert.Equal(UnityEngine.Time.realtimeSinceStartup, behaviour[behaviour.Count - 2].timeSinceStartup);
            Assert.Contains("\n", behaviour[behaviour.Count - 1].message);
            LogMessage console = received[2];
            Assert.Equal("LogSystem", console.providerKey);
            Assert.Equal(Zaltazo.Logger.LogLevel.EXCEPTION, console.logLevel);
            Assert.Equal("engine said\nstack", console.message);
        }

        [Fact]
        public void ApplicationStatesChangeAlongEdgesAndRestoreFromHistory()
        {
            StartProxy<HistoryContextProxy>();
            var dispatcher = current.dispatcher;
            // The history model is read from the ContextHandler's own models, not from the
            // context's.
            ApplicationStateHistoryModel model = RenleTia.ContextHandler.GetInstance().models.GetModel<ApplicationStateHistoryModel>();
            // States 1 and 2 get null as their second argument, and states 3 and 4 get "shop".
            for (int state = 1; state <= 4; state++) model.AddState(state, state >= 3 ? "shop" : null);
            // Edges: 1 to 2, 2 to 3 with two extra true flags, 3 to 4, and 4 to 1 with false.
            model.BindStates(1, 2);
            model.BindStates(2, 3, true, true);
            model.BindStates(3, 4);
            model.BindStates(4, 1, false);
            var changes = new List<int>();
            model.applicationStateChanged.Bind(changes.Add);

            // Trace: 1 is entered, 3 is refused because no edge leads from 1 to 3, then 2, 3 and 4
            // follow the edges. The changes read 1, 2, 3, 4.
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 1));
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 3));
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 2));
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 3));
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, 4));
            Assert.Equal(new[] { 1, 2, 3, 4 }, changes);

            // From 4: (false, true) stays on 4, (false) goes to 3, (false, true) goes to 2, and
            // (false) goes to 1.
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, false, true));
            Assert.Equal(4, model.currentStateId);
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, false));
            Assert.Equal(3, model.currentStateId);
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, false, true));
            Assert.Equal(2, model.currentStateId);
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, false));
            Assert.Equal(1, model.currentStateId);

            foreach (int state in new[] { 2, 3, 4 }) dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.CHANGE_STATE, state));
            // After moving 2, 3, 4 again from state 1, RESTORE_STATE with true lands on 2.
            dispatcher.Dispatch(new ApplicationStateEvent(ApplicationStateEvent.RESTORE_STATE, true));
            Assert.Equal(2, model.currentStateId);
        }

        [Fact]
        public void ValmetecDebugWritesFilteredLinesToItsFile()
        {
            ValmetecDebug.hideConsole = true;
            // The level is set to EVENT, so the ORDER line is filtered out, while EVENT lines of
            // any level are kept.
            ValmetecDebug.debugLevel = (uint)ValmetecLogType.EVENT;
            ValmetecDebug.Log("kept line", ValmetecLogType.EVENT, Valmetec.Debug.LogLevel.WARNING);
            ValmetecDebug.Log("filtered line", ValmetecLogType.ORDER, Valmetec.Debug.LogLevel.LOG);
            // An EXCEPTION line throws, and it is still written to the file, as the check on
            // "fatal" shows.
            Assert.Throws<Exception>(() => ValmetecDebug.Log("fatal", ValmetecLogType.EVENT, Valmetec.Debug.LogLevel.EXCEPTION));

            StartProxy<HistoryContextProxy>();
            // The log file is read only after OnApplicationQuit of a started context.
            current.OnApplicationQuit();
            string text = File.ReadAllText("ValmetecLog.txt");
            Assert.Contains("WARNING EVENT : kept line", text);
            Assert.Contains("EXCEPTION EVENT : fatal", text);
            Assert.DoesNotContain("filtered line", text);
        }

        /// <summary>
        /// A context whose only binding is the history extension, which provides the models and
        /// controllers the state test uses.
        /// </summary>
        public class HistoryContext : RenleTia.AbstractContext
        {
            public override void Bind()
            {
                PlugExtension(new ValmetecHistory.Context.ApplicationStateHistoryContextExtension());
            }
        }

        public class HistoryContextProxy : RenleTia.Context.AbstractContextProxy
        {
            public override RenleTia.AbstractContext CreateContext()
            {
                return new HistoryContext();
            }
        }
    }
}
