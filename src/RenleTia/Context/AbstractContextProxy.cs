/*
 * Bridges Unity's MonoBehaviour lifecycle to a framework context. Awake builds the context through
 * the subclass's CreateContext and wakes it, Start launches its initialization coroutine and then
 * starts it, and LateUpdate passes it real time. Focus, destroy and quit messages are forwarded to
 * it as well. Every handler reads _abstractContext, so Awake must have run first.
 */
using UnityEngine;
using RenleTia;
using Valmetec.Service;
using RenleTia.Context;
using Valmetec.Model;
using Valmetec.EventDispatcher;

namespace RenleTia.Context
{
    /// <summary>
    /// This is the entry point of Valmetec Framework.
    /// </summary>
    public abstract class AbstractContextProxy : MonoBehaviour
    {
        /// <summary>
        /// Implement the method to declare all commands and models the framework need to execute this context
        /// </summary>
        public abstract AbstractContext CreateContext();
    
        private AbstractContext _abstractContext = null;

        public void Awake()
        {
            // CreateContext must return a non-null context, because every later lifecycle method
            // dereferences it.
            _abstractContext = CreateContext();
            _abstractContext.Awake();
        }

        public void Start()
        {
            // Unity runs the coroutine up to its first yield before StartContext is called.
            StartCoroutine(_abstractContext.WaitFullInitialization());
            _abstractContext.StartContext();
        }

        public void LateUpdate()
        {
            // Time.realtimeSinceStartup is unscaled seconds since launch, so Time.timeScale does
            // not change what the context receives.
            _abstractContext.LateUpdate(Time.realtimeSinceStartup);
        }

        public void OnApplicationFocus(bool focusStatus)
        {
            // A focus change pauses or resumes both this context's services and the singleton
            // services held by ContextHandler.
            if (focusStatus)
            {
                for (int i = 0; i < _abstractContext.services.Count; ++i)
                    _abstractContext.services[i].Resume();
                for (int i = 0; i < ContextHandler.GetInstance().singletonServices.Count; ++i)
                    ContextHandler.GetInstance().singletonServices[i].Resume();
            } 
            else
            {
                for (int i = 0; i < _abstractContext.services.Count; ++i)
                    _abstractContext.services[i].Pause();
                for (int i = 0; i < ContextHandler.GetInstance().singletonServices.Count; ++i)
                    ContextHandler.GetInstance().singletonServices[i].Pause();
            }
        }

        public void OnDestroy()
        {
            _abstractContext.Destroy();
        }

        public void OnApplicationQuit()
        {
            _abstractContext.OnApplicationQuit();
        }
    }
}
