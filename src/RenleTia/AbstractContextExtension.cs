/*
 * Base for extensions that add bindings to a context. PlugExtension calls Initialize and then the
 * three wrappers in the order models, controllers, services. Each wrapper sets its scope flag only
 * while the matching abstract bind method runs. The forwarding methods act only while their flag
 * is set, and otherwise log an error and bind nothing. DispatchStartEvents can be overridden; the
 * context calls it after its own start events.
 */
using RenleTia;
using Valmetec.Controller;
using UnityEngine;
using Valmetec.Service;
using Valmetec.Event;
using Valmetec.Model;

namespace RenleTia
{
    public abstract class AbstractContextExtension
    {
        private AbstractContext _context = null;
        public AbstractContext context
        {
            get
            {
                return _context;
            }
        }

        /// <summary>
        /// Each flag is true only during its wrapper's abstract bind call, which restricts every
        /// forwarding method to its own phase.
        /// </summary>
        private bool _modelScope = false;
        private bool _controllerScope = false;
        private bool _serviceScope = false;

        public abstract void BindExtensionModels();
        public abstract void BindExtensionControllers();
        public abstract void BindExtensionServices();

        internal void Initialize(AbstractContext context)
        {
            _context = context;
        }

        internal void BindExtensionModelsWrapper()
        {
            _modelScope = true;
            BindExtensionModels();
            _modelScope = false;
        }

        internal void BindExtensionControllersWrapper()
        {
            _controllerScope = true;
            BindExtensionControllers();
            _controllerScope = false;
        }

        internal void BindExtensionServicesWrapper()
        {
            _serviceScope = true;
            BindExtensionServices();
            _serviceScope = false;
        }
        /// <summary>
        /// Receives the owning context's dispatcher, and is called during
        /// ContextInitializationComplete.
        /// </summary>
        public virtual void DispatchStartEvents(Valmetec.EventDispatcher.Dispatcher dispatcher)
        {

        }
        public void BindModel<T>() where T : class, IModel, new()
        {
            if (_modelScope) _context.BindModel<T>();
            else
            {
                UnityEngine.Debug.LogError("Extension models can only be bound inside BindExtensionModels method");
            }
        }

        public void BindModel<T, T2>() where T2 : class, T, new() where T : IModel
        {
            if (_modelScope) _context.BindModel<T, T2>();
            else
            {
                UnityEngine.Debug.LogError("Extension models can only be bound inside BindExtensionModels method");
            }
        }
        public void DuplicateModel<T>() where T : class, IModel, new()
        {
            if (_modelScope) _context.DuplicateModel<T>();
            else
            {
                UnityEngine.Debug.LogError("Extension models can only be bound inside BindExtensionModels method");
            }
        }
        public void BindModelAsSingleton<T>() where T : class, IModel, new()
        {
            if (_modelScope) _context.BindModelAsSingleton<T>();
            else
            {
                UnityEngine.Debug.LogError("Extension models can only be bound inside BindExtensionModels method");
            }
        }
        public void BindService<T>() where T : AbstractService, new()
        {
            if (_serviceScope) _context.BindService<T>();
            else
            {
                UnityEngine.Debug.LogError("Extension services can only be bound inside BindExtensionServices method");
            }
        }

        /// <summary>
        /// Unlike the other forwarders, a call outside the services phase is ignored without
        /// logging.
        /// </summary>
        public void BindServiceAsSingleton<T>() where T : AbstractService, new()
        {
            if (_serviceScope) _context.BindServiceAsSingleton<T>();
        }

        public void BindService<T>(int serviceId) where T : AbstractService, new()
        {
            if (_serviceScope) _context.BindService<T>(serviceId);
            else
            {
                UnityEngine.Debug.LogError("Extension services can only be bound inside BindExtensionServices method");
            }
        }
        /// <summary>
        /// Returns this even when nothing was bound, so chained calls continue.
        /// </summary>
        public AbstractContextExtension BindController<T>(int key) where T : AbstractController, new()
        {
            if (_controllerScope) _context.BindController<T>(key);
            else
            {
                UnityEngine.Debug.LogError("Extension controllers can only be bound inside BindExtensionControllers method");
            }
            return this;
        }
        public AbstractContextExtension GetControllerBinding(int key)
        {
            if (_controllerScope) _context.GetControllerBinding(key);
            else
            {
                UnityEngine.Debug.LogError("Extension controllers can only be bound inside BindExtensionControllers method");
            }
            return this;
        }
        /// <summary>
        /// Forwards to the context's Hook, which uses its last bound or selected key, so it must
        /// follow BindController or GetControllerBinding inside BindExtensionControllers.
        /// </summary>
        public AbstractContextExtension Hook(string name, AbstractContext.HookCallback callback, AbstractContext.HookSceneFunction fct = null)
        {
            if (_controllerScope) _context.Hook(callback, fct);
            else
            {
                UnityEngine.Debug.LogError("Extension hooks can only be bound inside BindExtensionControllers method");
            }
            return this;
        }
    }
}
