/*
 * Wraps a native map object that is created either from an allocator argument or with a default
 * native constructor. It keeps the raw native pointer for its own delete call. The base class
 * holds the upcast pointer and uses it for every inherited dictionary operation.
 */
using System;
using System.Runtime.InteropServices;

namespace RennoVio {
using global::System;
using global::System.Runtime.InteropServices;

public class Map_String_RemoteLogClientLevel : std_map_String_RemoteLogClientLevel {
  private HandleRef swigCPtr;

  /// <summary>
  /// The base receives the pointer returned by the upcast call, so this class and its base can hold
  /// different addresses for the same native object.
  /// </summary>
  internal Map_String_RemoteLogClientLevel(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Map_String_RemoteLogClientLevel_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Map_String_RemoteLogClientLevel obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~Map_String_RemoteLogClientLevel() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing the shared ownership flag before base.Dispose runs stops the base from
          // deleting the same native object a second time.
          swigCMemOwn = false;
          rennovioPINVOKE.delete_Map_String_RemoteLogClientLevel(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public Map_String_RemoteLogClientLevel(ContainerAllocator_RemoteLogClientLevel alloc) : this(rennovioPINVOKE.new_Map_String_RemoteLogClientLevel__SWIG_0(ContainerAllocator_RemoteLogClientLevel.getCPtr(alloc)), true) {
    // A failure reported by the native constructor is rethrown in .NET once the object has been
    // built.
    if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
  }

  public Map_String_RemoteLogClientLevel() : this(rennovioPINVOKE.new_Map_String_RemoteLogClientLevel__SWIG_1(), true) {
  }

}

}
