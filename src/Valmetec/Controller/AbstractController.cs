using Valmetec.Service;
using Valmetec.Model;
using RenleTia;
using Valmetec.Event;
using UnityEngine;

namespace Valmetec.Controller
{
    /// <summary>
    /// Run by Dispatcher. Initialize is called once, then Reset and Execute are called for every
    /// dispatched event bound to it.
    /// </summary>
    public abstract class AbstractController : IContextAccessor
    {
        private IEvent _event = null;

        public IEvent evt
        {
            get { return _event; }
            set { _event = value; }
        }

        /// <summary>
        /// Get the event cast to the given type
        /// </summary>
        /// <returns>The event</returns>
        public T GetEvent<T>() where T : IEvent
        {
            // Throws InvalidCastException if the current event is not a T.
            return (T) evt;
        }

        /// <summary>
        /// Method called after initialize()
        /// </summary>
        public abstract void CreationComplete();

        /// <summary>
        /// Method called when the bound event is dispatched
        /// </summary>
        public abstract void Execute();

        private bool _initialized = false;
        public bool initialized
        {
            get { return _initialized; }
        }

        public void Initialize()
        {
            // The flag is set before CreationComplete runs.
            _initialized = true;
            CreationComplete();
        }

        public abstract void Reset();

        public T GetModel<T>() where T : IModel
        {
            return AbstractContextAccessor.GetModel<T>(this);
        }

        public T GetService<T>() where T : AbstractService
        {
            return AbstractContextAccessor.GetService<T>(this);
        }
    }
}
