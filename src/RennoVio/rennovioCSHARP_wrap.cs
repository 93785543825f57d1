/*
 * Wraps native vectors of several element types as managed objects: each Vector_ class keeps the
 * raw pointer to its vector in a HandleRef, while its base class holds the same vector through a
 * pointer passed through a native upcast function. Objects made by the public constructors own
 * their native vector and delete it on Dispose or finalization; objects made from a pointer with
 * cMemoryOwn false only view memory held elsewhere. Element access goes through data and dataAt,
 * which wrap a returned native address in a non-owning object or return null for a zero address.
 * Three enums follow, two of which end in a count member.
 */
using System;
using System.Runtime.InteropServices;

namespace RennoVio {

  /// <summary>
  /// Wraps a native vector of EventTypeInfo elements. Every Vector_ class below repeats this layout
  /// with only the type and native function names changed, so a change to ownership or disposal
  /// here has to be copied to each of them.
  /// </summary>
  public class Vector_EventTypeInfo : std_vector_EventTypeInfo {
    /// <summary>
    /// The native pointer paired with this object, so the runtime keeps the wrapper reachable until
    /// a native call that receives this HandleRef returns; without that pairing the finalizer could
    /// delete the vector while such a call is still using it.
    /// </summary>
    private HandleRef swigCPtr;

    /// <summary>
    /// The base class gets the pointer after the native upcast conversion, while this class stores
    /// the pointer exactly as given; calls to this type's own native functions use swigCPtr, not
    /// the base class's copy. cMemoryOwn true makes this object responsible for deleting the
    /// vector, false leaves it a view.
    /// </summary>
    internal Vector_EventTypeInfo(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_EventTypeInfo_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Lets callers hand a possibly null wrapper to native code: null becomes a HandleRef with a
    /// zero pointer instead of throwing NullReferenceException.
    /// </summary>
    internal static HandleRef getCPtr(Vector_EventTypeInfo obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    /// <summary>
    /// Runs only when Dispose was never called, since Dispose suppresses finalization; routing
    /// through Dispose means both paths release the native vector the same way.
    /// </summary>
    ~Vector_EventTypeInfo() {
      Dispose();
    }

    /// <summary>
    /// Repeatable: the first call deletes an owned vector and zeroes the handle; any later call
    /// finds the zero handle, skips the delete and goes straight to suppression and the base call.
    /// </summary>
    public override void Dispose() {
      // Serializes Dispose calls on the same object, so two threads cannot both pass the handle
      // check and delete the vector twice.
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            // swigCMemOwn is inherited, since this class does not declare it; clearing it before
            // the delete means no later check of the flag treats this vector as still owned.
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_EventTypeInfo(swigCPtr);
          }
          // Non-owning wrappers also reach this line, so a view stops holding the native address
          // after Dispose even though nothing was deleted.
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        // Reached on every call, including when the handle was already zero, so an explicit
        // Dispose always cancels the pending finalizer.
        GC.SuppressFinalize(this);
        // Runs after this class has released its own pointer and while the lock is still held, so
        // the base class is torn down last.
        base.Dispose();
      }
    }

    /// <summary>
    /// Asks the native side for a new vector through its parameterless constructor and takes
    /// ownership by passing true.
    /// </summary>
    public Vector_EventTypeInfo() : this(rennovioPINVOKE.new_Vector_EventTypeInfo__SWIG_0(), true) {
    }

    /// <summary>
    /// size is forwarded unchanged to the native constructor and, as a uint, cannot be negative;
    /// the new vector is owned by this object as well.
    /// </summary>
    public Vector_EventTypeInfo(uint size) : this(rennovioPINVOKE.new_Vector_EventTypeInfo__SWIG_1(size), true) {
    }

    /// <summary>
    /// Wraps the address returned by the native data call, or returns null when that address is
    /// zero. The wrapper gets cMemoryOwn false, the flag these Dispose methods test before
    /// deleting, so ownership of the element stays with the vector rather than moving to the
    /// returned object.
    /// </summary>
    public EventTypeInfo data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_EventTypeInfo_data(swigCPtr);
      EventTypeInfo ret = (cPtr == IntPtr.Zero) ? null : new EventTypeInfo(cPtr, false);
      return ret;
    }

    /// <summary>
    /// The managed side does no bounds check: index goes straight to the native call, and the
    /// result is wrapped exactly as in data, with a zero address mapped to null.
    /// </summary>
    public EventTypeInfo dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_EventTypeInfo_dataAt(swigCPtr, index);
      EventTypeInfo ret = (cPtr == IntPtr.Zero) ? null : new EventTypeInfo(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Float vector; data and dataAt return SWIGTYPE_p_float, an opaque pointer wrapper built
  /// non-owning, not a managed float value.
  /// </summary>
  public class Vector_float : std_vector_float {
    private HandleRef swigCPtr;

    internal Vector_float(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_float_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_float obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_float() {
      Dispose();
    }

    /// <summary>
    /// Identical to the Dispose above apart from calling delete_Vector_float; the delete function
    /// named for the class's own type is the one detail that must change when this block is copied
    /// for another element type.
    /// </summary>
    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_float(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_float() : this(rennovioPINVOKE.new_Vector_float__SWIG_0(), true) {
    }

    public Vector_float(uint size) : this(rennovioPINVOKE.new_Vector_float__SWIG_1(size), true) {
    }

    public SWIGTYPE_p_float data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_float_data(swigCPtr);
      SWIGTYPE_p_float ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_float(cPtr, false);
      return ret;
    }

    public SWIGTYPE_p_float dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_float_dataAt(swigCPtr, index);
      SWIGTYPE_p_float ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_float(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of Json elements; data and dataAt hand back Json wrappers built with cMemoryOwn false,
  /// so the returned objects do not take over the vector's elements.
  /// </summary>
  public class Vector_Json : std_vector_Json {
    private HandleRef swigCPtr;

    internal Vector_Json(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_Json_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_Json obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_Json() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_Json(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_Json() : this(rennovioPINVOKE.new_Vector_Json__SWIG_0(), true) {
    }

    public Vector_Json(uint size) : this(rennovioPINVOKE.new_Vector_Json__SWIG_1(size), true) {
    }

    public Json data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_Json_data(swigCPtr);
      Json ret = (cPtr == IntPtr.Zero) ? null : new Json(cPtr, false);
      return ret;
    }

    public Json dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_Json_dataAt(swigCPtr, index);
      Json ret = (cPtr == IntPtr.Zero) ? null : new Json(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of NewsInfo elements following the same construct, dispose and access pattern as the
  /// classes above.
  /// </summary>
  public class Vector_NewsInfo : std_vector_NewsInfo {
    private HandleRef swigCPtr;

    internal Vector_NewsInfo(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_NewsInfo_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_NewsInfo obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_NewsInfo() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_NewsInfo(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_NewsInfo() : this(rennovioPINVOKE.new_Vector_NewsInfo__SWIG_0(), true) {
    }

    public Vector_NewsInfo(uint size) : this(rennovioPINVOKE.new_Vector_NewsInfo__SWIG_1(size), true) {
    }

    public NewsInfo data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_NewsInfo_data(swigCPtr);
      NewsInfo ret = (cPtr == IntPtr.Zero) ? null : new NewsInfo(cPtr, false);
      return ret;
    }

    /// <summary>
    /// A returned NewsInfo is null when the native side yields a zero address for this index, so
    /// callers test the result before use.
    /// </summary>
    public NewsInfo dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_NewsInfo_dataAt(swigCPtr, index);
      NewsInfo ret = (cPtr == IntPtr.Zero) ? null : new NewsInfo(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of NewsLink elements with the same layout; the internal constructor is the only way to
  /// make a non-owning Vector_NewsLink, since both public constructors pass true.
  /// </summary>
  public class Vector_NewsLink : std_vector_NewsLink {
    private HandleRef swigCPtr;

    internal Vector_NewsLink(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_NewsLink_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_NewsLink obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_NewsLink() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_NewsLink(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_NewsLink() : this(rennovioPINVOKE.new_Vector_NewsLink__SWIG_0(), true) {
    }

    public Vector_NewsLink(uint size) : this(rennovioPINVOKE.new_Vector_NewsLink__SWIG_1(size), true) {
    }

    public NewsLink data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_NewsLink_data(swigCPtr);
      NewsLink ret = (cPtr == IntPtr.Zero) ? null : new NewsLink(cPtr, false);
      return ret;
    }

    public NewsLink dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_NewsLink_dataAt(swigCPtr, index);
      NewsLink ret = (cPtr == IntPtr.Zero) ? null : new NewsLink(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of PopulationInfo elements; getCPtr is internal, so only code in this assembly can
  /// extract the raw pointer.
  /// </summary>
  public class Vector_PopulationInfo : std_vector_PopulationInfo {
    private HandleRef swigCPtr;

    internal Vector_PopulationInfo(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_PopulationInfo_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_PopulationInfo obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_PopulationInfo() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_PopulationInfo(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_PopulationInfo() : this(rennovioPINVOKE.new_Vector_PopulationInfo__SWIG_0(), true) {
    }

    public Vector_PopulationInfo(uint size) : this(rennovioPINVOKE.new_Vector_PopulationInfo__SWIG_1(size), true) {
    }

    public PopulationInfo data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_PopulationInfo_data(swigCPtr);
      PopulationInfo ret = (cPtr == IntPtr.Zero) ? null : new PopulationInfo(cPtr, false);
      return ret;
    }

    public PopulationInfo dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_PopulationInfo_dataAt(swigCPtr, index);
      PopulationInfo ret = (cPtr == IntPtr.Zero) ? null : new PopulationInfo(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of ProfileId elements; each data or dataAt call builds a new ProfileId wrapper, so two
  /// calls for the same index give distinct objects even when they wrap the same address.
  /// </summary>
  public class Vector_ProfileId : std_vector_ProfileId {
    private HandleRef swigCPtr;

    internal Vector_ProfileId(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_ProfileId_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_ProfileId obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_ProfileId() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_ProfileId(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_ProfileId() : this(rennovioPINVOKE.new_Vector_ProfileId__SWIG_0(), true) {
    }

    public Vector_ProfileId(uint size) : this(rennovioPINVOKE.new_Vector_ProfileId__SWIG_1(size), true) {
    }

    public ProfileId data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_ProfileId_data(swigCPtr);
      ProfileId ret = (cPtr == IntPtr.Zero) ? null : new ProfileId(cPtr, false);
      return ret;
    }

    public ProfileId dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_ProfileId_dataAt(swigCPtr, index);
      ProfileId ret = (cPtr == IntPtr.Zero) ? null : new ProfileId(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of SpaceId elements; after Dispose, swigCPtr holds a zero pointer, so a later data or
  /// dataAt call passes zero to the native function.
  /// </summary>
  public class Vector_SpaceId : std_vector_SpaceId {
    private HandleRef swigCPtr;

    internal Vector_SpaceId(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_SpaceId_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_SpaceId obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_SpaceId() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_SpaceId(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_SpaceId() : this(rennovioPINVOKE.new_Vector_SpaceId__SWIG_0(), true) {
    }

    public Vector_SpaceId(uint size) : this(rennovioPINVOKE.new_Vector_SpaceId__SWIG_1(size), true) {
    }

    public SpaceId data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_SpaceId_data(swigCPtr);
      SpaceId ret = (cPtr == IntPtr.Zero) ? null : new SpaceId(cPtr, false);
      return ret;
    }

    public SpaceId dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_SpaceId_dataAt(swigCPtr, index);
      SpaceId ret = (cPtr == IntPtr.Zero) ? null : new SpaceId(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of String elements. Inside namespace RennoVio the name String binds to the RennoVio
  /// type of that name ahead of System.String, which has no (IntPtr, bool) constructor; data and
  /// dataAt therefore return a non-owning wrapper, not a managed string.
  /// </summary>
  public class Vector_String : std_vector_String {
    private HandleRef swigCPtr;

    internal Vector_String(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_String_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_String obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_String() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_String(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_String() : this(rennovioPINVOKE.new_Vector_String__SWIG_0(), true) {
    }

    public Vector_String(uint size) : this(rennovioPINVOKE.new_Vector_String__SWIG_1(size), true) {
    }

    public String data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_String_data(swigCPtr);
      String ret = (cPtr == IntPtr.Zero) ? null : new String(cPtr, false);
      return ret;
    }

    public String dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_String_dataAt(swigCPtr, index);
      String ret = (cPtr == IntPtr.Zero) ? null : new String(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of bytes; data and dataAt return SWIGTYPE_p_unsigned_char, an opaque pointer wrapper,
  /// so no managed byte array is created or copied by these calls.
  /// </summary>
  public class Vector_uint8 : std_vector_uint8 {
    private HandleRef swigCPtr;

    internal Vector_uint8(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_uint8_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_uint8 obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_uint8() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_uint8(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_uint8() : this(rennovioPINVOKE.new_Vector_uint8__SWIG_0(), true) {
    }

    public Vector_uint8(uint size) : this(rennovioPINVOKE.new_Vector_uint8__SWIG_1(size), true) {
    }

    public SWIGTYPE_p_unsigned_char data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_uint8_data(swigCPtr);
      SWIGTYPE_p_unsigned_char ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_unsigned_char(cPtr, false);
      return ret;
    }

    public SWIGTYPE_p_unsigned_char dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_uint8_dataAt(swigCPtr, index);
      SWIGTYPE_p_unsigned_char ret = (cPtr == IntPtr.Zero) ? null : new SWIGTYPE_p_unsigned_char(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of UserId elements; like its siblings, an instance created through a public constructor
  /// deletes its native vector once, on the first Dispose or at finalization.
  /// </summary>
  public class Vector_UserId : std_vector_UserId {
    private HandleRef swigCPtr;

    internal Vector_UserId(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_UserId_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_UserId obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_UserId() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_UserId(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_UserId() : this(rennovioPINVOKE.new_Vector_UserId__SWIG_0(), true) {
    }

    public Vector_UserId(uint size) : this(rennovioPINVOKE.new_Vector_UserId__SWIG_1(size), true) {
    }

    public UserId data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_UserId_data(swigCPtr);
      UserId ret = (cPtr == IntPtr.Zero) ? null : new UserId(cPtr, false);
      return ret;
    }

    public UserId dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_UserId_dataAt(swigCPtr, index);
      UserId ret = (cPtr == IntPtr.Zero) ? null : new UserId(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of UserInfoError elements; the returned wrappers carry cMemoryOwn false, so releasing
  /// them is not what frees the entries held by this vector.
  /// </summary>
  public class Vector_UserInfoError : std_vector_UserInfoError {
    private HandleRef swigCPtr;

    internal Vector_UserInfoError(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_UserInfoError_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_UserInfoError obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_UserInfoError() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_UserInfoError(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_UserInfoError() : this(rennovioPINVOKE.new_Vector_UserInfoError__SWIG_0(), true) {
    }

    public Vector_UserInfoError(uint size) : this(rennovioPINVOKE.new_Vector_UserInfoError__SWIG_1(size), true) {
    }

    public UserInfoError data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_UserInfoError_data(swigCPtr);
      UserInfoError ret = (cPtr == IntPtr.Zero) ? null : new UserInfoError(cPtr, false);
      return ret;
    }

    public UserInfoError dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_UserInfoError_dataAt(swigCPtr, index);
      UserInfoError ret = (cPtr == IntPtr.Zero) ? null : new UserInfoError(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector whose elements are themselves vectors of ConnectionInfo; data and dataAt return a
  /// non-owning Vector_ConnectionInfo around the inner vector's address.
  /// </summary>
  public class Vector_Vector_ConnectionInfo : std_vector_Vector_ConnectionInfo {
    private HandleRef swigCPtr;

    internal Vector_Vector_ConnectionInfo(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_Vector_ConnectionInfo_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_Vector_ConnectionInfo obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_Vector_ConnectionInfo() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_Vector_ConnectionInfo(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_Vector_ConnectionInfo() : this(rennovioPINVOKE.new_Vector_Vector_ConnectionInfo__SWIG_0(), true) {
    }

    public Vector_Vector_ConnectionInfo(uint size) : this(rennovioPINVOKE.new_Vector_Vector_ConnectionInfo__SWIG_1(size), true) {
    }

    public Vector_ConnectionInfo data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_Vector_ConnectionInfo_data(swigCPtr);
      Vector_ConnectionInfo ret = (cPtr == IntPtr.Zero) ? null : new Vector_ConnectionInfo(cPtr, false);
      return ret;
    }

    public Vector_ConnectionInfo dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_Vector_ConnectionInfo_dataAt(swigCPtr, index);
      Vector_ConnectionInfo ret = (cPtr == IntPtr.Zero) ? null : new Vector_ConnectionInfo(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Vector of byte vectors; the inner vectors come back as Vector_uint8 objects from this same
  /// file.
  /// </summary>
  public class Vector_Vector_uint8 : std_vector_Vector_uint8 {
    private HandleRef swigCPtr;

    internal Vector_Vector_uint8(IntPtr cPtr, bool cMemoryOwn) : base(rennovioPINVOKE.Vector_Vector_uint8_SWIGUpcast(cPtr), cMemoryOwn) {
      swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(Vector_Vector_uint8 obj) {
      return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~Vector_Vector_uint8() {
      Dispose();
    }

    public override void Dispose() {
      lock(this) {
        if(swigCPtr.Handle != IntPtr.Zero) {
          if (swigCMemOwn) {
            swigCMemOwn = false;
            rennovioPINVOKE.delete_Vector_Vector_uint8(swigCPtr);
          }
          swigCPtr = new HandleRef(null, IntPtr.Zero);
        }
        GC.SuppressFinalize(this);
        base.Dispose();
      }
    }

    public Vector_Vector_uint8() : this(rennovioPINVOKE.new_Vector_Vector_uint8__SWIG_0(), true) {
    }

    public Vector_Vector_uint8(uint size) : this(rennovioPINVOKE.new_Vector_Vector_uint8__SWIG_1(size), true) {
    }

    /// <summary>
    /// Trace: data builds new Vector_uint8(cPtr, false). When that inner object is disposed, its
    /// Dispose sees swigCMemOwn false, skips delete_Vector_uint8, zeroes its handle and calls
    /// base.Dispose, so this class never issues a delete for an inner vector it only viewed.
    /// </summary>
    public Vector_uint8 data() {
      IntPtr cPtr = rennovioPINVOKE.Vector_Vector_uint8_data(swigCPtr);
      Vector_uint8 ret = (cPtr == IntPtr.Zero) ? null : new Vector_uint8(cPtr, false);
      return ret;
    }

    public Vector_uint8 dataAt(uint index) {
      IntPtr cPtr = rennovioPINVOKE.Vector_Vector_uint8_dataAt(swigCPtr, index);
      Vector_uint8 ret = (cPtr == IntPtr.Zero) ? null : new Vector_uint8(cPtr, false);
      return ret;
    }
  }

  /// <summary>
  /// Numbered from None = 0 upward, so Unknown is 1 and
  /// SessionConfigurationUpdateMismatchSpaceIDSessionTerminated is 4; ENUM_END then takes 5 and
  /// ENUM_COUNT repeats it, giving the number of members before ENUM_END.
  /// </summary>
  public enum AuthenticationNotificationType {
    None = 0,
    Unknown,
    SessionInfoChanged,
    SessionExtensionFailed,
    SessionConfigurationUpdateMismatchSpaceIDSessionTerminated,
    ENUM_END,
    /// <summary>
    /// ENUM_COUNT shares ENUM_END's value, so ToString or Enum.GetName on 5 may return either name;
    /// loops over real members should stop below ENUM_COUNT.
    /// </summary>
    ENUM_COUNT = ENUM_END
  }

  /// <summary>
  /// Same layout: None 0, Unknown 1, ConfigurationUpdated 2, ConfigurationUpdatedPartially 3, with
  /// ENUM_END and ENUM_COUNT both 4.
  /// </summary>
  public enum ConfigurationNotificationType {
    None = 0,
    Unknown,
    ConfigurationUpdated,
    ConfigurationUpdatedPartially,
    ENUM_END,
    ENUM_COUNT = ENUM_END
  }

  /// <summary>
  /// With no explicit values Success is 0 and FirstPartyModulesNotLoaded is 4, so Success is also
  /// what default(ConfigureResult) and an unset field of this type hold; unlike the two enums above
  /// it has no count member.
  /// </summary>
  public enum ConfigureResult {
    Success,
    ApplicationIdNotValid,
    ApplicationBuildIdNotValid,
    EnvironmentNotValid,
    FirstPartyModulesNotLoaded
  }

}
