/*
 * Wraps native asynchronous-result objects, one class per result type, each holding a handle to
 * its native object and passing an upcast pointer to AsyncResultBase. Public constructors create a
 * native object and mark the wrapper as its owner. Internal constructors wrap an existing pointer
 * with a caller-chosen ownership flag. Dispose, reached directly or from the finalizer, deletes
 * the native object only while the wrapper still owns it, then clears the handle and chains to the
 * base. getResult passes the stored handle to a native call and returns the value, or a non-owning
 * wrapper around the returned pointer.
 */
namespace RennoVio {
 
using System;
using System.Runtime.InteropServices;

public class AsyncResult_bool : AsyncResultBase {
  /// <summary>
  /// Handle to this class's own native pointer, kept apart from the upcast pointer the base holds;
  /// Dispose sets it to zero.
  /// </summary>
  private HandleRef swigCPtr;

  /// <summary>
  /// The raw pointer is upcast before it reaches the base, while this class keeps the original;
  /// cMemoryOwn decides whether Dispose deletes the native object.
  /// </summary>
  internal AsyncResult_bool(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.AsyncResult_bool_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(AsyncResult_bool obj) {
    // A null wrapper maps to a zero handle, so native calls receive a null pointer instead of the
    // method throwing.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~AsyncResult_bool() {
    // Runs only if Dispose was never called, because Dispose suppresses finalization.
    Dispose();
  }

  public override void Dispose() {
    // The lock keeps concurrent Dispose calls from deleting the same native object twice.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // The ownership flag is cleared before the delete call, so a later Dispose cannot repeat
          // it.
          swigCMemOwn = false;
          rennovioPINVOKE.delete_AsyncResult_bool(swigCPtr);
        }
        // Zeroing the handle makes later calls skip this block; base.Dispose still runs on every
        // call.
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  /// <summary>
  /// Both public constructors pass true, so this wrapper owns the new native object and Dispose
  /// deletes it.
  /// </summary>
  public AsyncResult_bool(string description) : this(rennovioPINVOKE.new_AsyncResult_bool__SWIG_0(description), true) {
  }

  public AsyncResult_bool() : this(rennovioPINVOKE.new_AsyncResult_bool__SWIG_1(), true) {
  }

  public bool getResult() {
    // No disposed check precedes this call, so after Dispose the native call receives a zero
    // handle.
    bool ret = rennovioPINVOKE.AsyncResult_bool_getResult(swigCPtr);
    return ret;
  }

}

}
namespace RennoVio {
 
using System;
using System.Runtime.InteropServices;

public class AsyncResult_char : AsyncResultBase {
  private HandleRef swigCPtr;

  /// <summary>
  /// Same shape as the bool wrapper: the base gets the upcast pointer and this class keeps the
  /// original.
  /// </summary>
  internal AsyncResult_char(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.AsyncResult_char_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(AsyncResult_char obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~AsyncResult_char() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Deletion happens only on the first Dispose of an owning wrapper; non-owning wrappers
          // just drop the handle.
          rennovioPINVOKE.delete_AsyncResult_char(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public AsyncResult_char(string description) : this(rennovioPINVOKE.new_AsyncResult_char__SWIG_0(description), true) {
  }

  public AsyncResult_char() : this(rennovioPINVOKE.new_AsyncResult_char__SWIG_1(), true) {
  }

  public char getResult() {
    // The native result is returned directly as a char.
    char ret = rennovioPINVOKE.AsyncResult_char_getResult(swigCPtr);
    return ret;
  }

}

}
namespace RennoVio {
 
using System;
using System.Runtime.InteropServices;

public class AsyncResult_Empty : AsyncResultBase {
  private HandleRef swigCPtr;

  internal AsyncResult_Empty(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.AsyncResult_Empty_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(AsyncResult_Empty obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~AsyncResult_Empty() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          rennovioPINVOKE.delete_AsyncResult_Empty(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public AsyncResult_Empty(string description) : this(rennovioPINVOKE.new_AsyncResult_Empty__SWIG_0(description), true) {
  }

  public AsyncResult_Empty() : this(rennovioPINVOKE.new_AsyncResult_Empty__SWIG_1(), true) {
  }

  public SWIGTYPE_p_void getResult() {
    IntPtr cPtr = rennovioPINVOKE.AsyncResult_Empty_getResult(swigCPtr);
    // A zero pointer becomes null; otherwise the pointer is wrapped with ownership false, so this
    // wrapper does not take over the native value.
    SWIGTYPE_p_void ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_void(cPtr, false);
    return ret;
  }

}

}
namespace RennoVio {
 
using System;
using System.Runtime.InteropServices;

public class AsyncResult_HttpResponse : AsyncResultBase {
  private HandleRef swigCPtr;

  internal AsyncResult_HttpResponse(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.AsyncResult_HttpResponse_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(AsyncResult_HttpResponse obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~AsyncResult_HttpResponse() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          // Deletes the native object only when this wrapper owns it.
          rennovioPINVOKE.delete_AsyncResult_HttpResponse(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public AsyncResult_HttpResponse(string description) : this(rennovioPINVOKE.new_AsyncResult_HttpResponse__SWIG_0(description), true) {
  }

  public AsyncResult_HttpResponse() : this(rennovioPINVOKE.new_AsyncResult_HttpResponse__SWIG_1(), true) {
  }

  public HttpResponse getResult() {
    // There is no zero-pointer check here, unlike the Empty variant; the pointer is wrapped with
    // ownership false, whereas the public constructors pass true.
    HttpResponse ret = new HttpResponse(rennovioPINVOKE.AsyncResult_HttpResponse_getResult(swigCPtr), false);
    return ret;
  }

}

}
namespace RennoVio {
 
using System;
using System.Runtime.InteropServices;

public class AsyncResult_Map_ProfileId_Vector_ConnectionInfo : AsyncResultBase {
  private HandleRef swigCPtr;

  internal AsyncResult_Map_ProfileId_Vector_ConnectionInfo(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.AsyncResult_Map_ProfileId_Vector_ConnectionInfo_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(AsyncResult_Map_ProfileId_Vector_ConnectionInfo obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~AsyncResult_Map_ProfileId_Vector_ConnectionInfo() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          rennovioPINVOKE.delete_AsyncResult_Map_ProfileId_Vector_ConnectionInfo(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public AsyncResult_Map_ProfileId_Vector_ConnectionInfo(string description) : this(rennovioPINVOKE.new_AsyncResult_Map_ProfileId_Vector_ConnectionInfo__SWIG_0(description), true) {
  }

  public AsyncResult_Map_ProfileId_Vector_ConnectionInfo() : this(rennovioPINVOKE.new_AsyncResult_Map_ProfileId_Vector_ConnectionInfo__SWIG_1(), true) {
  }

  public Map_ProfileId_Vector_ConnectionInfo getResult() {
    // As with HttpResponse, the map wrapper is built with ownership false and without a null
    // check, so a zero pointer still yields a wrapper object.
    Map_ProfileId_Vector_ConnectionInfo ret = new Map_ProfileId_Vector_ConnectionInfo(rennovioPINVOKE.AsyncResult_Map_ProfileId_Vector_ConnectionInfo_getResult(swigCPtr), false);
    return ret;
  }

}

}
