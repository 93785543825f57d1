/*
 * View contract. ContextHandler sets a waiting view's context and calls Initialize, and
 * AbstractContext calls InitializationComplete from LateUpdate once the view's type is bound.
 */
using UnityEngine;
using Valmetec.EventDispatcher;
using Valmetec.Event;
using Valmetec.Model;
using Valmetec.Controller;
using RenleTia;

namespace Valmetec.View
{
    public interface IView : IContextAccessor
    {
        T WaitModel<T>() where T : IWaitableModel, IModel;
        T WaitModel<T>(int index) where T : IWaitableModel, IModel;
        AbstractContext context { get; set;  }
        Dispatcher Dispatcher { get; }
        void Initialize();
        void InitializationComplete();
    }
}
