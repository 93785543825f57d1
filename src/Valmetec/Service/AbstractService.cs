using RenleTia;
using Valmetec.EventDispatcher;
using Valmetec.Model;
using Valmetec.Type;
using UnityEngine;

namespace Valmetec.Service
{
    public abstract class AbstractService: IContextAccessor
    {
        internal int _running = 0;

        public AbstractContext context
        {
            get
            {
                // Always the context that is current now; nothing is stored.
                return ContextHandler.GetInstance().CurrentContext;
            }
        }

        /// <summary>
        /// Check if the service is running
        /// </summary>
        public bool running
        {
            get { return _running == 0; }
        }

        public enum ServiceUpdateMode
        {
            MONITORING, 
            FRAME_UPDATE,
            NONE = MONITORING,
            DONT_UPDATE = MONITORING,
            RARELY = MONITORING,
            MANUAL = MONITORING,
            NEVER_BUT_TICK = MONITORING,
            NORMAL = FRAME_UPDATE
        }

        private ServiceUpdateMode _updateMode = ServiceUpdateMode.FRAME_UPDATE;

        /// <summary>
        /// Specify the update mode of service
        /// </summary>
        public ServiceUpdateMode updateMode
        {
            get
            {
                return _updateMode;
            }
            set
            {
                _updateMode = value;
            }
        }

        internal int _serviceId = -1;

        /// <summary>
        /// Service's Id
        /// </summary>
        public int serviceId
        {
            get
            {
                return _serviceId;
            }
        }

        private bool _initialized = false;

        /// <summary>
        /// Method called when the service is added and his dependancies are satisfied
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Method called at each process time 
        /// </summary>
        public abstract void Update();

        /// <summary>
        /// Method called when the service is remove from context
        /// </summary>
        public abstract void Destroy();

        private Dispatcher _dispatcher = null;
        public Dispatcher Dispatcher
        {
            get
            {
                // Cached from the context that was current at first access.
                if (_dispatcher == null)
                    _dispatcher= ContextHandler.GetInstance().CurrentContext.dispatcher;
                return _dispatcher;
            }
        }

        /// <summary>
        /// Waited models not yet READY. The service joins serviceReady when this reaches zero.
        /// </summary>
        private int _numModelInitializing = 0;
        /// <summary>
        /// Ensures the service is added to serviceReady at most once.
        /// </summary>
        private bool _queued = false;

        /// <summary>
        /// If the service need to wait for a model to be ready he can declare it with this method
        /// </summary>
        public T WaitModel<T>() where T : IWaitableModel, IModel
        {
            T model = this.GetModel<T>();
            // Only models still in INITALIZE are counted. READY or DESTROY models are returned
            // without waiting.
            if (model.state == ModelState.INITALIZE)
            {
                ++_numModelInitializing;
                // The handler stays bound, so later state changes of the model still reach it.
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

        private void ModelReadyHandler(ModelState state)
        {
            // A change to any other state only re-runs the zero check.
            if(state == ModelState.READY) --_numModelInitializing;
            if(_numModelInitializing == 0 && !_queued)
            {
                _queued = true;
                context.serviceReady.Add(this);
            }
        }

        internal void Initialize()
        {
            // Start runs before the count is checked, so WaitModel calls made in Start delay
            // readiness.
            Start();
            _running++;
            if(_numModelInitializing == 0)
            {
                _queued = true;
                context.serviceReady.Add(this);
            }
        }

        internal void InitializeAsSingleton()
        {
            // Later calls do nothing, so Start runs once.
            if (!_initialized) Initialize();
            _initialized = true;
        }

        /// <summary>
        /// This method is called when all declared models are ready to use
        /// </summary>
        public virtual void ModelsReady()
        {

        }

        /// <summary>
        /// This method is called when the context is stopped
        /// </summary>
        public virtual void Stop()
        {

        }

        /// <summary>
        /// This method is called when the context is paused
        /// </summary>
        public virtual void Paused()
        {

        }

        /// <summary>
        /// This method is called when the context is resumed
        /// </summary>
        public virtual void Resumed()
        {

        }

        /// <summary>
        /// Internal method that call the Paused method
        /// </summary>
        public void Pause()
        {
            Paused();
        }

        /// <summary>
        /// Internal method that call the Resume method
        /// </summary>
        public void Resume()
        {
            Resumed();
        }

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
