/*
 * ModelState has three underlying values, and every other name is an alias of INITALIZE, READY or
 * DESTROY, so ACTIVE == READY is true. Waitable models expose a settable state and a Signal typed
 * with ModelState.
 */
using UnityEngine;
using Signal;

namespace Valmetec.Model
{
    public enum ModelState
    {
        INITALIZE,
        READY,
        DESTROY,
        NONE = INITALIZE,
        Uninitialized = INITALIZE,
        INITIALIZED = READY,
        INITED = READY,
        Available = READY,
        ACTIVE = READY,
        destroyed = DESTROY
    };

    public interface IWaitableModel
    {
        Signal<ModelState> stateChanged { get; }
        ModelState state { get; set; }
    }
}
