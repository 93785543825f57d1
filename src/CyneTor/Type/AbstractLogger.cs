/*
 * Adds a log channel to an observer: AddLog forwards each entry to the signalTriggered
 * subscribers, and each subclass declares through masks which classifier values it produces.
 */
using Fentanor.AI.Core.Msa;
using Fentanor.AI.Core.Msa.Module;
using Signal;

namespace CyneTor.Type
{
    public abstract class AbstractLogger<T> : AbstractObserver<T>, ILogger
        where T : AbstractModule
    {

        protected Signal<AbstractLog> _signalTriggered = new Signal<AbstractLog>();

        protected AbstractLogger() : base()
        {
        }

        public Signal<AbstractLog> signalTriggered
        {
            get { return _signalTriggered; }
        }

        public void AddLog(AbstractLog log)
        {
            _signalTriggered.Execute(log);
        }

        public abstract int[] masks { get; }
    }
}
