/*
 * Base for scene views that need the current context. Awake initializes the view and binds it to
 * the context if one exists; otherwise the view is queued in ContextHandler's waitingViews.
 * WaitModel counts awaited models that are still initializing, and each READY state change lowers
 * that count. SetReady asks the context to activate the view once the count reaches zero, and does
 * so only once.
 */
using Valmetec.Service;
using RenleTia;
using Valmetec.EventDispatcher;
using Valmetec.Model;
using UnityEngine;

namespace Valmetec.View
{
    public abstract class AbstractView : MonoBehaviour, IContextAccessor, IView
    {
        #region IContextAccessor
        internal RenleTia.AbstractContext _context = null;

        /// <summary>
        /// Cached from the context that is current on first access, separately from _context.
        /// </summary>
        internal Dispatcher _dispatcher = null;
        public Dispatcher Dispatcher
        {
            get
            {
                if (_dispatcher == null)
                    _dispatcher = RenleTia.ContextHandler.GetInstance().CurrentContext.dispatcher;
                return _dispatcher;
            }
        }

        public RenleTia.AbstractContext context
        {
            get
            {
                return _context;
            }
            set
            {
                _context = value;
            }
        }
        #endregion
        
        #region ModelManagment
        private bool _queued = false;
        private int _numModelInitializing = 0;
        public T WaitModel<T>() where T : IWaitableModel, IModel
        {
            T model = this.GetModel<T>();
            // Only models still initializing are counted; a model in any other state is returned
            // without waiting.
            if (model.state == ModelState.INITALIZE)
            {
                ++_numModelInitializing;
                model.stateChanged.Bind(ModelReadyHandler);
            }
            return model;
        }

        public T WaitModel<T>(int index) where T : IWaitableModel, IModel
        {
            T model = this.GetModel<T>(index);
            if (model.state == ModelState.INITALIZE)
            {
                ++_numModelInitializing;
                model.stateChanged.Bind(ModelReadyHandler);
            }
            return model;
        }

        private void ModelReadyHandler(ModelState modelState)
        {
            // Other state changes leave the count unchanged, but SetReady still runs and activates
            // the view only at zero.
            if( modelState == ModelState.READY) --_numModelInitializing;
            SetReady();
        }

        public void SetReady()
        {
            // _queued ensures ActivateView runs at most once per view, whichever path brings the
            // count to zero.
            if (_numModelInitializing == 0 && !_queued)
            {
                _queued = true;
                _context.ActivateView(this);
            }
        }
        #endregion

        public virtual void Initialize()
        {
            
        }
        public virtual void InitializationComplete()
        {
            
        }

        public T GetModel<T>() where T : IModel
        {
            return AbstractContextAccessor.GetModel<T>(this);
        }

        public T GetService<T>() where T : AbstractService
        {
            return AbstractContextAccessor.GetService<T>(this);
        }

        public T GetModel<T>(IContextAccessor contextAccessor) where T : IModel
        {
            return AbstractContextAccessor.GetModel<T>(contextAccessor);
        }

        public T GetService<T>(IContextAccessor contextAccessor) where T : AbstractService
        {
            return AbstractContextAccessor.GetService<T>(contextAccessor);
        }

        public bool ModelExists<T>() where T : IModel
        {
            return AbstractContextAccessor.ModelExists<T>(this);
        }

        public void Awake()
        {
            if (RenleTia.ContextHandler.GetInstance().CurrentContext != null)
            {
                // Initialize runs before _context is set, so models awaited there are counted
                // before SetReady checks the count.
                Initialize();
                // _context must be set before SetReady, which calls ActivateView on it.
                _context = RenleTia.ContextHandler.GetInstance().CurrentContext;
                SetReady();
            }
            else RenleTia.ContextHandler.GetInstance().waitingViews.Add(this); 
        }

        private static int _numCopy = 0;
    }
}
