/*
 * Runs one scene context: it owns that context's services, models, event dispatcher, timers,
 * plugged extensions and slave contexts, and drives them through their lifecycle. Awake registers
 * the context with ContextHandler and binds it, and ActivateContext then makes it either the
 * current context or a slave of the current one. WaitFullInitialization, or a direct call to
 * ContextInitializationComplete, then initializes services and sends start events. LateUpdate must
 * be called once per frame with the real time since startup. It updates frame-mode services,
 * releases views and services queued as ready, and steps timers. Destroy tears the context down
 * and removes it from ContextHandler.
 */
using UnityEngine;
using Valmetec.Service;
using System;
using Valmetec.Debug;
using Valmetec.EventDispatcher;
using Valmetec.View;
using Valmetec.Controller;
using System.Collections;
using Valmetec.Event;
using System.Collections.Generic;
using System.Linq;
using Valmetec.Model;
using Valmetec.Type;

namespace RenleTia
{
    public class AbstractContext
    {
        /// <summary>
        /// Static counter shared by every context, so each instance gets the next value when it is
        /// constructed and ids follow creation order.
        /// </summary>
        private static int _ids = 0;
        private int _id = _ids++;
        public int id
        {
            get
            {
                return _id;
            }
        }

        //Services
        private List<AbstractService> _services = new List<AbstractService>();
        /// <summary>
        /// Exposes the internal queue that LateUpdate drains each frame, calling ModelsReady on
        /// each queued service.
        /// </summary>
        public List<AbstractService> serviceReady
        {
            get
            {
                return _serviceReady;
            }
        }

        public List<AbstractView> viewReady
        {
            get
            {
                return _viewReady;
            }
        }

        //Dispatcher
        private Dispatcher _dispatcher = new Dispatcher();
        public Dispatcher dispatcher
        {
            get
            {
                return _dispatcher;
            }
        }

        //Models
        private ModelCollection _models = new ModelCollection();

        public ModelCollection models
        {
            get
            {
                return _models;
            }
        }
      
        //Timers
        private List<Timer> _timers = new List<Timer>();
        /// <summary>
        /// Timer removals and additions are queued here and applied in LateUpdate, around the loop
        /// that updates timers. This lets a timer callback call AddTimer or RemoveTimer without
        /// changing _timers inside its foreach, which would throw InvalidOperationException.
        /// </summary>
        private List<Timer> _removeTimers = new List<Timer>();
        private List<Timer> _addTimers = new List<Timer>();


        //Slaves
        private List<AbstractContext> _slaves = new List<AbstractContext>();
        public List<AbstractContext> slaves
        {
            get
            {
                return _slaves;
            }
        }
        /// <summary>
        /// Set by AddSlaveContext. LateUpdate checks it so that singleton services are updated by a
        /// non-slave context and not again by each of its slaves.
        /// </summary>
        private bool _isSlave = false;

        //SA Extension
        private List<uint> _ctrlKeys = new List<uint>();
        /// <summary>
        /// Key of the controller most recently bound or selected through GetControllerBinding. Hook
        /// attaches its callback to this key, so Hook must follow the BindController or
        /// GetControllerBinding call it belongs to.
        /// </summary>
        private int _lastKey = 0;
        private List<AbstractContextExtension> _extensions = new List<AbstractContextExtension>();

        public delegate void HookCallback(IEvent evt);
        public delegate bool HookSceneFunction(IEvent evt);

        #region CONTEXT LIFECYCLE
        /// <summary>
        /// Order matters here. Models and controllers bound in Bind exist before ActivateContext
        /// makes this context current (or a slave) and initializes the views waiting in
        /// ContextHandler. BindServices runs last.
        /// </summary>
        public void Awake()
        {
            Awaked();

            ContextHandler.GetInstance().RegisterNewContext(this);
            Bind();
            ContextHandler.GetInstance().ActivateContext(this);

            BindServices();
        }

        /// <summary>
        /// The timer only joins _timers at the end of the next LateUpdate, so its first Update
        /// happens one frame later.
        /// </summary>
        internal void AddTimer(Timer timer)
        {
            _addTimers.Add(timer);
        }
        /// <summary>
        /// Removal takes effect at the start of the next LateUpdate, before timers are updated.
        /// </summary>
        internal void RemoveTimer(Timer timer)
        {
            _removeTimers.Add(timer);
        }

        /// <summary>
        /// Keeps the slave list and the dispatcher's slave list in step; RemoveSlaveContext undoes
        /// both.
        /// </summary>
        internal void AddSlaveContext(AbstractContext context)
        {
            _slaves.Add(context);
            context._isSlave = true;
            _dispatcher.slaves.Add(context.dispatcher);
        }

        internal void RemoveSlaveContext(AbstractContext context)
        {
            _slaves.Remove(context);
            context._isSlave = false;
            _dispatcher.slaves.Remove(context.dispatcher);
        }
        public void StartContext()
        {

        }
        /// <summary>
        /// Filled by ActivateView for view types already bound, and drained by LateUpdate.
        /// </summary>
        internal List<AbstractView> _viewReady = new List<AbstractView>();
        internal List<AbstractService> _serviceReady = new List<AbstractService>();
        /// <summary>
        /// Elapsed time between consecutive LateUpdate calls. For example, calls at 10.00 and then
        /// 10.02 give 0.02, which is passed to every timer.
        /// </summary>
        private float _deltaTime = 0f;
        private float _lastFrameTime = 0f;

        /// <summary>
        /// The order within a frame is: services, ready views, ready services, timer removals,
        /// timer updates, timer additions.
        /// </summary>
        public void LateUpdate(float realTimeSinceStartup)
        {
            _deltaTime = realTimeSinceStartup - _lastFrameTime;
            _lastFrameTime = realTimeSinceStartup;

            for (int i = 0; i < _services.Count; i++)
            {
                if (_services[i].running && _services[i].updateMode == AbstractService.ServiceUpdateMode.FRAME_UPDATE)_services[i].Update();
            }
            if (!_isSlave)
            {
                for (int i = 0; i < ContextHandler.GetInstance()._singletonServices.Count; i++)
                {
                    AbstractService service = ContextHandler.GetInstance()._singletonServices[i];
                    if (service.running && service.updateMode == AbstractService.ServiceUpdateMode.FRAME_UPDATE) service.Update();
                }
            }

            if (_viewReady.Count > 0)
            {
                // The queue is copied and cleared before the callbacks run, so views that
                // InitializationComplete activates are queued for the next frame instead of
                // altering the list being walked.
                List<AbstractView> viewReadies = new List<AbstractView>(_viewReady);
                _viewReady.Clear();
                foreach (AbstractView viewR in viewReadies)
                    viewR.InitializationComplete();
            }
            if (_serviceReady.Count > 0)
            {
                List<AbstractService> serviceReadies = new List<AbstractService>(_serviceReady);
                _serviceReady.Clear();
                foreach (AbstractService serviceR in serviceReadies)
                {
                    // Each ready service's _running counter is lowered before its ModelsReady
                    // callback runs.
                    serviceR._running--;
                    serviceR.ModelsReady();
                }
            }

            if (_removeTimers.Count > 0)
            {
                foreach (Timer timer in _removeTimers) _timers.Remove(timer);
                _removeTimers.Clear();
            }
            if (_timers.Count > 0)
            {
                foreach (Timer timer in _timers) timer.Update(_deltaTime);
            }
            if (_addTimers.Count > 0)
            {
                foreach (Timer timer in _addTimers) _timers.Add(timer);
                _addTimers.Clear();
            }
        }
        /// <summary>
        /// Builds a new list on every call: this context's services first, then each slave's
        /// services, with slaves of slaves included recursively. Changing the returned list does
        /// not change the context.
        /// </summary>
        public List<AbstractService> services
        {
            get
            {
                List<AbstractService> result = new List<AbstractService>(_services);
                for (int i = 0; i < _slaves.Count; i++) result.AddRange(_slaves[i].services);
                return result;
            }
        }

        /// <summary>
        /// Stops and destroys every shared singleton service, then disposes the debug logger.
        /// </summary>
        public void OnApplicationQuit()
        {
            for (int i = 0; i < ContextHandler.GetInstance()._singletonServices.Count; i++)
            {
                ContextHandler.GetInstance()._singletonServices[i].Stop();
                ContextHandler.GetInstance()._singletonServices[i].Destroy();
            }
            ValmetecDebug.Dispose();
        }
        /// <summary>
        /// Timers are disposed and destroy events are dispatched while services still exist.
        /// Services are then stopped and destroyed, and view bookkeeping is cleared. The context
        /// leaves ContextHandler, which may promote a slave, and models and dispatcher are disposed
        /// last.
        /// </summary>
        public void Destroy()
        {
            for (int i = 0; i < _timers.Count; i++) _timers[i].Dispose();
            DispatchDestroyEvents();

            for (int i = 0; i < _services.Count; i++)
            {
                _services[i].Stop();
                _services[i].Destroy();
            }
            _boundViews.Clear();
            _waitingViews.Clear();

            _services.Clear();

            ContextHandler.GetInstance().RemoveContext(this);

            _models.Dispose();
            _dispatcher.Dispose();
        }
        #endregion

        #region CONTEXT INITIALIZE

        public virtual void Bind()
        {

        }
        public virtual void Awaked()
        {

        }

        /// <summary>
        /// When run as a Unity coroutine, the two null yields delay initialization by two frames
        /// before ContextInitializationComplete runs.
        /// </summary>
        public IEnumerator WaitFullInitialization()
        {
            yield return null;
            yield return null;
            ContextInitializationComplete();
        }

        /// <summary>
        /// Singleton services are initialized before this context's own services, then start events
        /// go out from the context and after that from each extension in plug order.
        /// </summary>
        public void ContextInitializationComplete()
        {
            for (int i = 0; i < ContextHandler.GetInstance()._singletonServices.Count; i++)
                ContextHandler.GetInstance()._singletonServices[i].InitializeAsSingleton();
            for (int i = 0; i < _services.Count; i++)
                _services[i].Initialize();
            DispatchStartEvents();
            for (int i = 0; i < _extensions.Count; i++)
                _extensions[i].DispatchStartEvents(_dispatcher);
        }

        public virtual void BindServices()
        {
        }
        public virtual void DispatchStartEvents()
        {
        }
        public virtual void DispatchDestroyEvents()
        {
        }

        /// <summary>
        /// Attaches the callback to _lastKey, the key from the preceding BindController or
        /// GetControllerBinding, and returns this for chaining.
        /// </summary>
        public AbstractContext Hook(HookCallback callback, HookSceneFunction fct = null)
        {
            dispatcher.AddHook(_lastKey, callback, fct);
            return this;
        }
        #endregion


        /// <summary>
        /// Initialize comes first so the extension's bind calls can reach this context. It is added
        /// to _extensions before binding, so it will receive start events. Binding runs in the
        /// fixed order models, controllers, services.
        /// </summary>
        public void PlugExtension(AbstractContextExtension extension)
        {
            extension.Initialize(this);
            _extensions.Add(extension);
            extension.BindExtensionModelsWrapper();
            extension.BindExtensionControllersWrapper();
            extension.BindExtensionServicesWrapper();
        }

        private List<string> _boundViews = new List<string>();
        private Dictionary<string, List<AbstractView>> _waitingViews = new Dictionary<string, List<AbstractView>>();

        #region VIEW
        /// <summary>
        /// Only the simple type name is recorded, so types with the same name in different
        /// namespaces share one entry. Views of this type that were activated earlier are moved
        /// from the waiting table into the ready queue.
        /// </summary>
        public void BindView<V>() where V : AbstractView, new()
        {
            System.Type viewType = typeof(V);
            _boundViews.Add(viewType.Name);

            if (_waitingViews.ContainsKey(viewType.Name))
            {
                for (int i = 0; i < _waitingViews[viewType.Name].Count; i++)
                    ActivateView(_waitingViews[viewType.Name][i]);

                _waitingViews[viewType.Name].Clear();
                _waitingViews.Remove(viewType.Name);
            }
        }

        /// <summary>
        /// The view is forwarded to every slave first. Here it is queued ready if its type name is
        /// bound; otherwise it waits, keyed by type name, until BindView for that type runs.
        /// </summary>
        public void ActivateView(AbstractView view)
        {
            System.Type viewType = view.GetType();
            foreach (AbstractContext c in _slaves) c.ActivateView(view);

            if (_boundViews.Contains(viewType.Name))
            {
                _viewReady.Add(view);
            }
            else
            {
                if (!_waitingViews.ContainsKey(viewType.Name))
                    _waitingViews[viewType.Name] = new List<AbstractView>();

                _waitingViews[viewType.Name].Add(view);
            }

        }

        #endregion

        #region MODELS
        public void BindModel<T>() where T : class, IModel, new()
        {
            _models.AddModel<T>();
        }

        /// <summary>
        /// Only T2 is passed to the collection; T only forces, at compile time, T2 to implement it.
        /// </summary>
        public void BindModel<T, T2>() where T2 : class, T, new() where T : IModel
        {
            _models.AddModel<T2>();
        }

        public void DuplicateModel<T>() where T : class, IModel, new()
        {
            _models.DuplicateModel<T>();
        }
        public void UnbindModel<T>() where T : class, IModel, new()
        {
            _models.RemoveModel<T>();
        }
        /// <summary>
        /// Singleton models go into ContextHandler's shared collection, which GetModel searches
        /// before any context's models.
        /// </summary>
        public void BindModelAsSingleton<T>() where T : class, IModel, new()
        {
            ContextHandler.GetInstance().models.AddModel<T>();
        }
        public void DuplicateModelAsSingleton<T>() where T : class, IModel, new()
        {
            ContextHandler.GetInstance().models.DuplicateModel<T>();
        }

        /// <summary>
        /// Each call adds a new instance, so binding the same type twice yields two services.
        /// </summary>
        public void BindService<T>() where T : AbstractService, new()
        {
            _services.Add(new T());
        }

        /// <summary>
        /// Returns without adding when any existing singleton is a T, including a subclass of T, so
        /// at most one instance is created per matching type.
        /// </summary>
        public void BindServiceAsSingleton<T>() where T : AbstractService, new()
        {
            for (int i = 0; i < ContextHandler.GetInstance()._singletonServices.Count; i++)
            {
                if (ContextHandler.GetInstance()._singletonServices[i] is T) return;
            }
            T serv = new T();
            ContextHandler.GetInstance()._singletonServices.Add(serv);
        }

        /// <summary>
        /// The id lets GetService&lt;T&gt;(id) pick this instance among several services of the
        /// same type.
        /// </summary>
        public void BindService<T>(int serviceID) where T : AbstractService, new()
        {
            AbstractService service = new T();
            service._serviceId = serviceID;
            _services.Add(service);
        }

        public void UnregisterService(AbstractService service)
        {
            _services.Remove(service);
        }

        public void UnregisterSingletonService(AbstractService service)
        {
            ContextHandler.GetInstance()._singletonServices.Remove(service);
        }
        #endregion

        #region CONTROLLER
        /// <summary>
        /// Records key as _lastKey and returns this, so a chained Hook call attaches to this
        /// controller's key.
        /// </summary>
        public AbstractContext BindController<T>(int key) where T : AbstractController, new()
        {
            _dispatcher.BindController(key, new T());
            _lastKey = key;
            return this;
        }

        /// <summary>
        /// Returns the first direct slave whose runtime type is T or derives from it, typed as
        /// AbstractContext, or null when none matches.
        /// </summary>
        public AbstractContext GetSlave<T>() where T : AbstractContext
        {
            for (int i = 0; i < _slaves.Count; i++)
            {
                if (_slaves[i] is T) return _slaves[i];
            }
            return null;
        }
        /// <summary>
        /// Only selects the key for the next Hook call; nothing is bound.
        /// </summary>
        public AbstractContext GetControllerBinding(int key)
        {
            _lastKey = key;
            return this;
        }
        /// <summary>
        /// Removes only the first controller of type T under key. Returning right after Remove ends
        /// the foreach before it would continue over the changed list. Unknown keys do nothing.
        /// </summary>
        public void UnBindController<T>(int key) where T : AbstractController, new()
        {
            if (_dispatcher.keyToController.ContainsKey(key))
            {
                foreach (AbstractController controller in _dispatcher.keyToController[key])
                {
                    if(controller is T)
                    {
                        _dispatcher.keyToController[key].Remove(controller);
                        return;
                    }
                }
            }
        }
        #endregion
    }
}
