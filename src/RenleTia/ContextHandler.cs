/*
 * A process-wide singleton, created on first GetInstance call, that tracks registered contexts,
 * the current context, shared singleton models and services, and views waiting for a context. The
 * first context activated becomes current and every later one is attached to it as a slave. Each
 * activation initializes all waiting views against the current context. Removing the current
 * context promotes its first slave.
 */
using UnityEngine;
using System.Collections.Generic;
using Valmetec.View;
using Valmetec.Controller;
using Valmetec.EventDispatcher;
using Signal;
using Valmetec.Event;
using Valmetec.Service;
using Valmetec.Model;

namespace RenleTia
{
    public class ContextHandler
    {
        private static ContextHandler _instance = null;
        public static ContextHandler GetInstance()
        {
            if (_instance == null)
            {
                _instance = new ContextHandler();
            }
            return _instance;
        }
        private ContextHandler()
        {

        }

        private List<AbstractContext> _contexts = new List<AbstractContext>();

        /// <summary>
        /// Views queued before a context activates; each ActivateContext initializes and empties
        /// them.
        /// </summary>
        private List<AbstractView> _waitingViews = new List<AbstractView>();
        
        private ModelCollection _models = new ModelCollection();


        public List<AbstractService> singletonServices
        {
            get
            {
                return _singletonServices;
            }
        }
        private AbstractContext _currentContext = null;
        internal List<AbstractService> _singletonServices = new List<AbstractService>();

        public ModelCollection models {
            get
            {
                return _models;
            }
        }
        public List<AbstractView> waitingViews
        {
            get
            {
                return _waitingViews;
            }
        }


        public AbstractContext CurrentContext
        {
            get {
                return _currentContext;
            }
        }

        /// <summary>
        /// If A is current with slaves B and C, removing A makes B current and attaches C to B.
        /// Removing a non-current context detaches it from the current one, which must exist.
        /// </summary>
        public void RemoveContext(AbstractContext context)
        {
            _contexts.Remove(context);
            if (context == _currentContext)
            {
                _currentContext = null;
                if (context.slaves.Count > 0)
                {
                    _currentContext = context.slaves[0];
                    for (int i = 1; i < context.slaves.Count; i++)
                    {
                        _currentContext.AddSlaveContext(context.slaves[i]);
                    }
                }
            }
            else
            {
                _currentContext.RemoveSlaveContext(context);
            }
        }

        /// <summary>
        /// Registering the same context twice keeps one entry.
        /// </summary>
        public void RegisterNewContext(AbstractContext context)
        {
            if (_contexts.IndexOf(context) == -1)
            {
                _contexts.Add(context);
            }
        }

        public void ActivateContext(AbstractContext context)
        {
            if (_currentContext == null)
            {
                _currentContext = context;
            }
            else
            {
                _currentContext.AddSlaveContext(context);
            }

            // Each waiting view gets the current context, which may differ from the context just
            // activated when that one became a slave.
            foreach (AbstractView c in _waitingViews)
            {
                c.context = _currentContext;
                c.Initialize();
                c.SetReady();
            }

            _waitingViews.Clear();
        }

        /// <summary>
        /// Disposes the shared singleton model collection.
        /// </summary>
        public void ResetSingletonModel()
        {
            _models.Dispose();
        }

        public void Dispose()
        {
            _models.Dispose();
        }
    }
}
