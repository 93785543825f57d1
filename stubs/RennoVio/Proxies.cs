// Stand-in for the RennoVio native SDK: the proxy classes of the SDK that the SWIG wrappers in src/RennoVio name,
// in SWIG's shape (a handle on a native object, owned or not), with only the members that are called.
using System;
using System.Runtime.InteropServices;

namespace RennoVio
{
    // What the SDK's proxies share: the handle of their native object and whether they own it.
    public abstract class SwigProxy : IDisposable
    {
        private HandleRef swigCPtr;
        protected bool swigCMemOwn;

        internal SwigProxy(IntPtr cPtr, bool cMemoryOwn)
        {
            swigCMemOwn = cMemoryOwn;
            swigCPtr = new HandleRef(this, cPtr);
        }

        internal static HandleRef getCPtr(SwigProxy obj)
        {
            return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
        }

        ~SwigProxy()
        {
            Dispose();
        }

        /// <summary>
        /// Every proxy, whatever its type, frees its native object through the one delete_object
        /// here. SWIG's generated proxy classes have no shared base like this one: each keeps its
        /// own handle and calls its own type's delete function from its own Dispose.
        /// </summary>
        public virtual void Dispose()
        {
            lock (this)
            {
                if (swigCPtr.Handle != IntPtr.Zero && swigCMemOwn)
                {
                    swigCMemOwn = false;
                    rennovioPINVOKE.delete_object(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
                GC.SuppressFinalize(this);
            }
        }
    }

    public class std_vector_EventTypeInfo : SwigProxy
    {
        internal std_vector_EventTypeInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_float : SwigProxy
    {
        internal std_vector_float(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_Json : SwigProxy
    {
        internal std_vector_Json(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_NewsInfo : SwigProxy
    {
        internal std_vector_NewsInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_NewsLink : SwigProxy
    {
        internal std_vector_NewsLink(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_PopulationInfo : SwigProxy
    {
        internal std_vector_PopulationInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_ProfileId : SwigProxy
    {
        internal std_vector_ProfileId(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_SpaceId : SwigProxy
    {
        internal std_vector_SpaceId(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_String : SwigProxy
    {
        internal std_vector_String(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public void Add(String x)
        {
            rennovioPINVOKE.std_vector_String_Add(getCPtr(this), getCPtr(x));
            if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
        }
    }

    public class std_vector_uint8 : SwigProxy
    {
        internal std_vector_uint8(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_UserId : SwigProxy
    {
        internal std_vector_UserId(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_UserInfoError : SwigProxy
    {
        internal std_vector_UserInfoError(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_Vector_ConnectionInfo : SwigProxy
    {
        internal std_vector_Vector_ConnectionInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class std_vector_Vector_uint8 : SwigProxy
    {
        internal std_vector_Vector_uint8(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class AsyncResultBase : SwigProxy
    {
        internal AsyncResultBase(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class String : SwigProxy
    {
        internal String(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public String(string text) : this(rennovioPINVOKE.new_String(text), true)
        {
        }

        public string getTextUtf8()
        {
            return rennovioPINVOKE.String_getTextUtf8(getCPtr(this));
        }
    }

    public class Json : SwigProxy
    {
        internal Json(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class EventTypeInfo : SwigProxy
    {
        internal EventTypeInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class NewsInfo : SwigProxy
    {
        internal NewsInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class NewsLink : SwigProxy
    {
        internal NewsLink(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class PopulationInfo : SwigProxy
    {
        internal PopulationInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ProfileId : SwigProxy
    {
        internal ProfileId(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public string getTextUtf8()
        {
            return rennovioPINVOKE.ProfileId_getTextUtf8(getCPtr(this));
        }
    }

    public class SpaceId : SwigProxy
    {
        internal SpaceId(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class UserId : SwigProxy
    {
        internal UserId(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class UserInfoError : SwigProxy
    {
        internal UserInfoError(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class Vector_ConnectionInfo : SwigProxy
    {
        internal Vector_ConnectionInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class HttpResponse : SwigProxy
    {
        internal HttpResponse(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class Map_ProfileId_Vector_ConnectionInfo : SwigProxy
    {
        internal Map_ProfileId_Vector_ConnectionInfo(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class ContainerAllocator_RemoteLogClientLevel : SwigProxy
    {
        internal ContainerAllocator_RemoteLogClientLevel(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class RemoteLogClient : SwigProxy
    {
        internal RemoteLogClient(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }

        public enum Level
        {
            Debug,
            Info,
            Warning,
            Error
        }
    }

    public class SWIGTYPE_p_float : SwigProxy
    {
        internal SWIGTYPE_p_float(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class SWIGTYPE_p_unsigned_char : SwigProxy
    {
        internal SWIGTYPE_p_unsigned_char(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }

    public class SWIGTYPE_p_void : SwigProxy
    {
        internal SWIGTYPE_p_void(IntPtr cPtr, bool cMemoryOwn) : base(cPtr, cMemoryOwn)
        {
        }
    }
}
