// Stand-in for the RennoVio native SDK library ("rennovio") behind the SWIG wrappers in src/RennoVio: no DllImport;
// the native objects (strings, vectors, the remote-log level map, async results) live in managed memory and
// are reached through a table of handles, as the wrappers reach native memory through pointers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RennoVio
{
    internal static class rennovioPINVOKE
    {
        // One key of a native std::map<String, RemoteLogClient::Level>: the map owns its key strings.
        private sealed class LevelEntry
        {
            public IntPtr key;
            public int level;
        }

        private sealed class AsyncResult
        {
            public string description;
            public object result;
        }

        internal class SWIGPendingException
        {
            [ThreadStatic]
            private static Exception _pending;

            public static bool Pending
            {
                get { return _pending != null; }
            }

            /// <summary>
            /// A second exception set before the first is retrieved simply replaces it here. SWIG's
            /// generated SWIGPendingException throws an ApplicationException in that case and also
            /// keeps a count of pending exceptions, which this stub does not.
            /// </summary>
            public static void Set(Exception e)
            {
                _pending = e;
            }

            public static Exception Retrieve()
            {
                Exception e = _pending;
                _pending = null;
                return e;
            }
        }

        private static readonly Dictionary<IntPtr, object> _objects = new Dictionary<IntPtr, object>();
        private static long _lastHandle;

        private static readonly Func<object> Struct = () => new object();
        private static readonly Func<object> Text = () => "";
        private static readonly Func<object> Float = () => 0f;
        private static readonly Func<object> Byte = () => (byte)0;
        private static readonly Func<object> Vector = () => new List<IntPtr>();

        private static IntPtr Put(object native)
        {
            lock (_objects)
            {
                IntPtr cPtr = new IntPtr(++_lastHandle);
                _objects[cPtr] = native;
                return cPtr;
            }
        }

        /// <summary>
        /// Handles count up from 1, so IntPtr.Zero is never a key. A null, disposed or freed handle
        /// therefore makes this throw KeyNotFoundException, where native code would dereference a
        /// null or dangling pointer.
        /// </summary>
        private static T Get<T>(IntPtr cPtr)
        {
            lock (_objects)
            {
                return (T)_objects[cPtr];
            }
        }

        // Deletes a native object and what it owns: a vector its elements, a map its keys, an async result its result.
        private static void Free(IntPtr cPtr)
        {
            object native;
            lock (_objects)
            {
                // Freeing a handle that is already gone returns quietly, so a double delete does
                // nothing here, whereas deleting the same native object twice is undefined
                // behaviour in C++.
                if (!_objects.Remove(cPtr, out native)) return;
            }
            if (native is List<IntPtr> items)
            {
                foreach (IntPtr item in items) Free(item);
            }
            else if (native is SortedDictionary<string, LevelEntry> map)
            {
                foreach (LevelEntry entry in map.Values) Free(entry.key);
            }
            else if (native is AsyncResult async && async.result is IntPtr result)
            {
                Free(result);
            }
        }

        internal static void delete_object(HandleRef self) => Free(self.Handle);

        internal static IntPtr new_String(string text) => Put(text);
        internal static string String_getTextUtf8(HandleRef self) => Get<string>(self.Handle);
        internal static IntPtr new_ProfileId(string text) => Put(text);
        internal static string ProfileId_getTextUtf8(HandleRef self) => Get<string>(self.Handle);

        // The text of a String passed by reference; a null reference is an error, as in the native wrapper.
        private static string TextOf(HandleRef str)
        {
            if (str.Handle != IntPtr.Zero) return Get<string>(str.Handle);
            SWIGPendingException.Set(new ArgumentNullException("String const & type is null"));
            return null;
        }

        private static IntPtr NewVector(uint size, Func<object> element)
        {
            var items = new List<IntPtr>();
            for (uint i = 0; i < size; i++) items.Add(Put(element()));
            return Put(items);
        }

        private static IntPtr At(HandleRef self, uint index)
        {
            List<IntPtr> items = Get<List<IntPtr>>(self.Handle);
            return index < items.Count ? items[(int)index] : IntPtr.Zero;
        }

        internal static void std_vector_String_Add(HandleRef self, HandleRef x)
        {
            string text = TextOf(x);
            if (text != null) Get<List<IntPtr>>(self.Handle).Add(Put(text));
        }

        internal static IntPtr new_Vector_EventTypeInfo__SWIG_0() => NewVector(0, Struct);
        internal static IntPtr new_Vector_EventTypeInfo__SWIG_1(uint size) => NewVector(size, Struct);
        internal static void delete_Vector_EventTypeInfo(HandleRef self) => Free(self.Handle);
        /// <summary>
        /// Upcasts return the handle unchanged for every type here, while in native code an upcast
        /// can move the pointer when the base is not the first base class.
        /// </summary>
        internal static IntPtr Vector_EventTypeInfo_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_EventTypeInfo_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_EventTypeInfo_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_float__SWIG_0() => NewVector(0, Float);
        internal static IntPtr new_Vector_float__SWIG_1(uint size) => NewVector(size, Float);
        internal static void delete_Vector_float(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_float_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_float_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_float_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_Json__SWIG_0() => NewVector(0, Text);
        internal static IntPtr new_Vector_Json__SWIG_1(uint size) => NewVector(size, Text);
        internal static void delete_Vector_Json(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_Json_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_Json_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_Json_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_NewsInfo__SWIG_0() => NewVector(0, Struct);
        internal static IntPtr new_Vector_NewsInfo__SWIG_1(uint size) => NewVector(size, Struct);
        internal static void delete_Vector_NewsInfo(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_NewsInfo_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_NewsInfo_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_NewsInfo_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_NewsLink__SWIG_0() => NewVector(0, Struct);
        internal static IntPtr new_Vector_NewsLink__SWIG_1(uint size) => NewVector(size, Struct);
        internal static void delete_Vector_NewsLink(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_NewsLink_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_NewsLink_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_NewsLink_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_PopulationInfo__SWIG_0() => NewVector(0, Struct);
        internal static IntPtr new_Vector_PopulationInfo__SWIG_1(uint size) => NewVector(size, Struct);
        internal static void delete_Vector_PopulationInfo(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_PopulationInfo_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_PopulationInfo_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_PopulationInfo_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_ProfileId__SWIG_0() => NewVector(0, Text);
        internal static IntPtr new_Vector_ProfileId__SWIG_1(uint size) => NewVector(size, Text);
        internal static void delete_Vector_ProfileId(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_ProfileId_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_ProfileId_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_ProfileId_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_SpaceId__SWIG_0() => NewVector(0, Text);
        internal static IntPtr new_Vector_SpaceId__SWIG_1(uint size) => NewVector(size, Text);
        internal static void delete_Vector_SpaceId(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_SpaceId_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_SpaceId_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_SpaceId_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_String__SWIG_0() => NewVector(0, Text);
        internal static IntPtr new_Vector_String__SWIG_1(uint size) => NewVector(size, Text);
        internal static void delete_Vector_String(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_String_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_String_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_String_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_uint8__SWIG_0() => NewVector(0, Byte);
        internal static IntPtr new_Vector_uint8__SWIG_1(uint size) => NewVector(size, Byte);
        internal static void delete_Vector_uint8(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_uint8_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_uint8_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_uint8_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_UserId__SWIG_0() => NewVector(0, Text);
        internal static IntPtr new_Vector_UserId__SWIG_1(uint size) => NewVector(size, Text);
        internal static void delete_Vector_UserId(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_UserId_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_UserId_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_UserId_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_UserInfoError__SWIG_0() => NewVector(0, Struct);
        internal static IntPtr new_Vector_UserInfoError__SWIG_1(uint size) => NewVector(size, Struct);
        internal static void delete_Vector_UserInfoError(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_UserInfoError_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_UserInfoError_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_UserInfoError_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_Vector_ConnectionInfo__SWIG_0() => NewVector(0, Vector);
        internal static IntPtr new_Vector_Vector_ConnectionInfo__SWIG_1(uint size) => NewVector(size, Vector);
        internal static void delete_Vector_Vector_ConnectionInfo(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_Vector_ConnectionInfo_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_Vector_ConnectionInfo_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_Vector_ConnectionInfo_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_Vector_Vector_uint8__SWIG_0() => NewVector(0, Vector);
        internal static IntPtr new_Vector_Vector_uint8__SWIG_1(uint size) => NewVector(size, Vector);
        internal static void delete_Vector_Vector_uint8(HandleRef self) => Free(self.Handle);
        internal static IntPtr Vector_Vector_uint8_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr Vector_Vector_uint8_data(HandleRef self) => At(self, 0);
        internal static IntPtr Vector_Vector_uint8_dataAt(HandleRef self, uint index) => At(self, index);

        internal static IntPtr new_AsyncResult_bool__SWIG_0(string description) => Put(new AsyncResult { description = description, result = false });
        internal static IntPtr new_AsyncResult_bool__SWIG_1() => Put(new AsyncResult { description = "", result = false });
        internal static void delete_AsyncResult_bool(HandleRef self) => Free(self.Handle);
        internal static IntPtr AsyncResult_bool_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static bool AsyncResult_bool_getResult(HandleRef self) => (bool)Get<AsyncResult>(self.Handle).result;

        internal static IntPtr new_AsyncResult_char__SWIG_0(string description) => Put(new AsyncResult { description = description, result = '\0' });
        internal static IntPtr new_AsyncResult_char__SWIG_1() => Put(new AsyncResult { description = "", result = '\0' });
        internal static void delete_AsyncResult_char(HandleRef self) => Free(self.Handle);
        internal static IntPtr AsyncResult_char_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static char AsyncResult_char_getResult(HandleRef self) => (char)Get<AsyncResult>(self.Handle).result;

        internal static IntPtr new_AsyncResult_Empty__SWIG_0(string description) => Put(new AsyncResult { description = description, result = Put(new object()) });
        internal static IntPtr new_AsyncResult_Empty__SWIG_1() => Put(new AsyncResult { description = "", result = Put(new object()) });
        internal static void delete_AsyncResult_Empty(HandleRef self) => Free(self.Handle);
        internal static IntPtr AsyncResult_Empty_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr AsyncResult_Empty_getResult(HandleRef self) => (IntPtr)Get<AsyncResult>(self.Handle).result;

        internal static IntPtr new_AsyncResult_HttpResponse__SWIG_0(string description) => Put(new AsyncResult { description = description, result = Put(new object()) });
        internal static IntPtr new_AsyncResult_HttpResponse__SWIG_1() => Put(new AsyncResult { description = "", result = Put(new object()) });
        internal static void delete_AsyncResult_HttpResponse(HandleRef self) => Free(self.Handle);
        internal static IntPtr AsyncResult_HttpResponse_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr AsyncResult_HttpResponse_getResult(HandleRef self) => (IntPtr)Get<AsyncResult>(self.Handle).result;

        internal static IntPtr new_AsyncResult_Map_ProfileId_Vector_ConnectionInfo__SWIG_0(string description) => Put(new AsyncResult { description = description, result = Put(new SortedDictionary<string, IntPtr>(StringComparer.Ordinal)) });
        internal static IntPtr new_AsyncResult_Map_ProfileId_Vector_ConnectionInfo__SWIG_1() => Put(new AsyncResult { description = "", result = Put(new SortedDictionary<string, IntPtr>(StringComparer.Ordinal)) });
        internal static void delete_AsyncResult_Map_ProfileId_Vector_ConnectionInfo(HandleRef self) => Free(self.Handle);
        internal static IntPtr AsyncResult_Map_ProfileId_Vector_ConnectionInfo_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr AsyncResult_Map_ProfileId_Vector_ConnectionInfo_getResult(HandleRef self) => (IntPtr)Get<AsyncResult>(self.Handle).result;

        private static SortedDictionary<string, LevelEntry> Levels(HandleRef self) => Get<SortedDictionary<string, LevelEntry>>(self.Handle);
        private static IntPtr NewLevels() => Put(new SortedDictionary<string, LevelEntry>(StringComparer.Ordinal));

        internal static IntPtr new_Map_String_RemoteLogClientLevel__SWIG_0(HandleRef alloc)
        {
            if (alloc.Handle != IntPtr.Zero) return NewLevels();
            SWIGPendingException.Set(new ArgumentNullException("ContainerAllocator_RemoteLogClientLevel const & type is null"));
            return IntPtr.Zero;
        }

        internal static IntPtr new_Map_String_RemoteLogClientLevel__SWIG_1() => NewLevels();
        internal static void delete_Map_String_RemoteLogClientLevel(HandleRef self) => Free(self.Handle);
        internal static IntPtr Map_String_RemoteLogClientLevel_SWIGUpcast(IntPtr cPtr) => cPtr;
        internal static IntPtr new_std_map_String_RemoteLogClientLevel__SWIG_0() => NewLevels();
        internal static void delete_std_map_String_RemoteLogClientLevel(HandleRef self) => Free(self.Handle);

        internal static IntPtr new_std_map_String_RemoteLogClientLevel__SWIG_1(HandleRef other)
        {
            if (other.Handle == IntPtr.Zero)
            {
                SWIGPendingException.Set(new ArgumentNullException("std_map_String_RemoteLogClientLevel const & type is null"));
                return IntPtr.Zero;
            }
            IntPtr copy = NewLevels();
            foreach (KeyValuePair<string, LevelEntry> pair in Levels(other))
            {
                Get<SortedDictionary<string, LevelEntry>>(copy)[pair.Key] = new LevelEntry { key = Put(pair.Key), level = pair.Value.level };
            }
            return copy;
        }

        internal static uint std_map_String_RemoteLogClientLevel_size(HandleRef self) => (uint)Levels(self).Count;
        internal static bool std_map_String_RemoteLogClientLevel_empty(HandleRef self) => Levels(self).Count == 0;

        internal static void std_map_String_RemoteLogClientLevel_Clear(HandleRef self)
        {
            foreach (LevelEntry entry in Levels(self).Values) Free(entry.key);
            Levels(self).Clear();
        }

        internal static int std_map_String_RemoteLogClientLevel_getitem(HandleRef self, HandleRef key)
        {
            string text = TextOf(key);
            LevelEntry entry;
            if (text != null && Levels(self).TryGetValue(text, out entry)) return entry.level;
            if (text != null) SWIGPendingException.Set(new KeyNotFoundException("key not found"));
            return 0;
        }

        internal static void std_map_String_RemoteLogClientLevel_setitem(HandleRef self, HandleRef key, int x)
        {
            string text = TextOf(key);
            if (text == null) return;
            LevelEntry entry;
            if (!Levels(self).TryGetValue(text, out entry)) Levels(self)[text] = entry = new LevelEntry { key = Put(text) };
            entry.level = x;
        }

        internal static bool std_map_String_RemoteLogClientLevel_ContainsKey(HandleRef self, HandleRef key)
        {
            string text = TextOf(key);
            return text != null && Levels(self).ContainsKey(text);
        }

        internal static void std_map_String_RemoteLogClientLevel_Add(HandleRef self, HandleRef key, int val)
        {
            if (std_map_String_RemoteLogClientLevel_ContainsKey(self, key)) SWIGPendingException.Set(new ArgumentException("key already exists"));
            else std_map_String_RemoteLogClientLevel_setitem(self, key, val);
        }

        internal static bool std_map_String_RemoteLogClientLevel_Remove(HandleRef self, HandleRef key)
        {
            string text = TextOf(key);
            LevelEntry entry;
            if (text == null || !Levels(self).TryGetValue(text, out entry)) return false;
            Free(entry.key);
            return Levels(self).Remove(text);
        }

        /// <summary>
        /// The iterator is a managed enumerator over the map's values. Changing the map between
        /// create_iterator_begin and destroy_iterator makes the next get_next_key throw
        /// InvalidOperationException, whereas a std::map iterator stays valid through inserts and
        /// through erasing other keys.
        /// </summary>
        internal static IntPtr std_map_String_RemoteLogClientLevel_create_iterator_begin(HandleRef self) => Put(((IEnumerable<LevelEntry>)Levels(self).Values).GetEnumerator());

        internal static IntPtr std_map_String_RemoteLogClientLevel_get_next_key(HandleRef self, IntPtr swigiterator)
        {
            IEnumerator<LevelEntry> iterator = Get<IEnumerator<LevelEntry>>(swigiterator);
            iterator.MoveNext();
            return iterator.Current.key;
        }

        internal static void std_map_String_RemoteLogClientLevel_destroy_iterator(HandleRef self, IntPtr swigiterator) => Free(swigiterator);
    }
}
