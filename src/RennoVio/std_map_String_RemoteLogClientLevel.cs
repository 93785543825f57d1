/*
 * Exposes a native map from the String wrapper to RemoteLogClient.Level as a .NET IDictionary by
 * forwarding each operation through rennovioPINVOKE calls on one native handle. The calls that
 * take a key or another map check the pending-exception slot afterwards and rethrow it in .NET.
 * Keys walks a native iterator for Count steps. Values, CopyTo and the enumerator build on Keys
 * and then read each value through the indexer, so every value costs a separate native lookup. The
 * ownership flag decides whether Dispose or the finalizer deletes the native map.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace RennoVio {

using global::System;
using global::System.Runtime.InteropServices;

public class std_map_String_RemoteLogClientLevel : IDisposable, IDictionary<String, RemoteLogClient.Level>, ICollection<KeyValuePair<String, RemoteLogClient.Level>>, IEnumerable<KeyValuePair<String, RemoteLogClient.Level>>, IEnumerable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True while this wrapper owns the native map and must delete it; the derived map class clears
  /// it before calling base.Dispose.
  /// </summary>
  protected bool swigCMemOwn;

  internal std_map_String_RemoteLogClientLevel(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(std_map_String_RemoteLogClientLevel obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~std_map_String_RemoteLogClientLevel() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // The zero-handle check means a second Dispose, or the finalizer after an explicit Dispose,
      // makes no native call.
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          rennovioPINVOKE.delete_std_map_String_RemoteLogClientLevel(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // Suppressing finalization keeps an object that was disposed explicitly from being disposed
      // again by the finalizer.
      GC.SuppressFinalize(this);
    }
  }

    public RemoteLogClient.Level this[String key] {
        get { return getitem(key); }
        set { setitem(key, value); }
    }

    /// <summary>
    /// Makes two native lookups, ContainsKey first and then the indexer, so a missing key gives
    /// false and the default Level without calling getitem.
    /// </summary>
    public bool TryGetValue(String key, out RemoteLogClient.Level value) {
        if (this.ContainsKey(key)) {
            value = this[key];
            return true;
        }
        value = default(RemoteLogClient.Level);
        return false;
    }

    public int Count {
        // Read from the native size on every access rather than cached, so it reflects changes
        // made on the native side.
        get { return (int)size(); }
    }

    public bool IsReadOnly {
        get { return false; }
    }

    public ICollection<String> Keys {
        get {
            ICollection<String> keys = new List<String>();
            // The loop runs exactly Count times, one get_next_key per key, so the iterator is
            // never advanced past the end; an empty map creates no iterator at all.
            int count = Count;
            if (count > 0) {
                IntPtr iter = create_iterator_begin();
                for (int i = 0; i < count; i++)
                    keys.Add(get_next_key(iter));
                // The native iterator is freed only after all keys have been read.
                destroy_iterator(iter);
            }
            return keys;
        }
    }

    public ICollection<RemoteLogClient.Level> Values {
        get {
            ICollection<RemoteLogClient.Level> vals = new List<RemoteLogClient.Level>();
            // Goes through the enumerator, which snapshots the keys first and then looks up each
            // value by key.
            foreach (KeyValuePair<String, RemoteLogClient.Level> pair in this) {
                vals.Add(pair.Value);
            }
            return vals;
        }
    }

    public void Add(KeyValuePair<String, RemoteLogClient.Level> item) {
        Add(item.Key, item.Value);
    }

    public bool Remove(KeyValuePair<String, RemoteLogClient.Level> item) {
        // Removes only when both key and value match; a pair whose Level differs from the stored
        // one returns false and leaves the entry in place.
        if (Contains(item)) {
            return Remove(item.Key);
        } else {
            return false;
        }
    }

    public bool Contains(KeyValuePair<String, RemoteLogClient.Level> item) {
        // The stored value is read through the indexer, which calls getitem for item.Key.
        if (this[item.Key] == item.Value) {
            return true;
        } else {
            return false;
        }
    }

    public void CopyTo(KeyValuePair<String, RemoteLogClient.Level>[] array) {
        CopyTo(array, 0);
    }

    public void CopyTo(KeyValuePair<String, RemoteLogClient.Level>[] array, int arrayIndex) {
        if (array == null)
           throw new ArgumentNullException("array");
        if (arrayIndex < 0)
           throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
        if (array.Rank > 1)
           throw new ArgumentException("Multi dimensional array.", "array");
        // For example, with 3 entries and arrayIndex 2 the array needs a Length of at least 5.
        if (arrayIndex+this.Count > array.Length)
           throw new ArgumentException("Number of elements to copy is too large.");

        // Pairs are written in native iterator order starting at arrayIndex, and each value costs
        // one more native lookup.
        IList<String> keyList = new List<String>(this.Keys);
        for (int i = 0; i < keyList.Count; i++) {
            String currentKey = keyList[i];
            array.SetValue(new KeyValuePair<String, RemoteLogClient.Level>(currentKey, this[currentKey]), arrayIndex+i);
        }
    }

    IEnumerator<KeyValuePair<String, RemoteLogClient.Level>> global::System.Collections.Generic.IEnumerable<global::System.Collections.Generic.KeyValuePair<String,RennoVio.RemoteLogClient.Level>>.GetEnumerator() {
        return new std_map_String_RemoteLogClientLevelEnumerator(this);
    }

    IEnumerator IEnumerable.GetEnumerator() {
        return new std_map_String_RemoteLogClientLevelEnumerator(this);
    }

    public std_map_String_RemoteLogClientLevelEnumerator GetEnumerator() {
        return new std_map_String_RemoteLogClientLevelEnumerator(this);
    }

  // Type-safe enumerator
  /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
  /// whenever the collection is modified. This has been done for changes in the size of the
  /// collection but not when one of the elements of the collection is modified as it is a bit
  /// tricky to detect unmanaged code that modifies the collection under our feet.
  public sealed class std_map_String_RemoteLogClientLevelEnumerator : IEnumerator<KeyValuePair<String, RemoteLogClient.Level>>, IDisposable, System.Collections.IEnumerator {
    private std_map_String_RemoteLogClientLevel collectionRef;
    /// <summary>
    /// Snapshot of the keys taken at construction; MoveNext indexes into it, so keys added later
    /// are not seen.
    /// </summary>
    private IList<String> keyCollection;
    private int currentIndex;
    /// <summary>
    /// Holds the current pair boxed as object; null means the enumerator is not on a valid entry,
    /// and Current then throws.
    /// </summary>
    private object currentObject;
    /// <summary>
    /// Count at construction; MoveNext and Reset compare the live Count with it to detect
    /// insertions or removals.
    /// </summary>
    private int currentSize;

    public std_map_String_RemoteLogClientLevelEnumerator(std_map_String_RemoteLogClientLevel collection) {
      collectionRef = collection;
      keyCollection = new List<String>(collection.Keys);
      // -1 marks the position before the first element, so the first MoveNext lands on index 0.
      currentIndex = -1;
      currentObject = null;
      currentSize = collectionRef.Count;
    }

    // Type-safe iterator Current
    public KeyValuePair<String, RemoteLogClient.Level> Current {
      get {
        if (currentIndex == -1)
            throw new InvalidOperationException("Enumeration not started.");
        if (currentIndex > currentSize - 1)
            throw new InvalidOperationException("Enumeration finished.");
        if (currentObject == null)
            throw new InvalidOperationException("Collection modified.");
        return (KeyValuePair<String, RemoteLogClient.Level>)currentObject;
      }
    }

    // Type-unsafe IEnumerator.Current
    object System.Collections.IEnumerator.Current {
      get {
        return Current;
      }
    }

    public bool MoveNext() {
      int size = collectionRef.Count;
      // Moves only while a key remains and the size is unchanged; with 3 keys the fourth call
      // returns false because 2+1 is not below 3.
      bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
      if (moveOkay) {
        currentIndex++;
        var currentKey = keyCollection[currentIndex];
        // The value is read from the native map at this step, not when the snapshot was taken, so
        // a value changed under the same key is seen.
        currentObject = new KeyValuePair<String, RemoteLogClient.Level>(currentKey, collectionRef[currentKey]);
      } else {
        currentObject = null;
      }
      return moveOkay;
    }

    public void Reset() {
      currentIndex = -1;
      currentObject = null;
      // The position is reset before the size check, so it is reset even when this throws.
      if (collectionRef.Count != currentSize) {
        throw new System.InvalidOperationException("Collection modified.");
      }
    }

      /// <summary>
      /// Releases nothing native; it only clears the position.
      /// </summary>
      public void Dispose() {
          currentIndex = -1;
          currentObject = null;
      }
    }

  public std_map_String_RemoteLogClientLevel() : this(rennovioPINVOKE.new_std_map_String_RemoteLogClientLevel__SWIG_0(), true) {
  }

  /// <summary>
  /// The native side builds a separate map from other, and any native failure is rethrown here.
  /// </summary>
  public std_map_String_RemoteLogClientLevel(std_map_String_RemoteLogClientLevel other) : this(rennovioPINVOKE.new_std_map_String_RemoteLogClientLevel__SWIG_1(std_map_String_RemoteLogClientLevel.getCPtr(other)), true) {
    if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
  }

  private uint size() {
    uint ret = rennovioPINVOKE.std_map_String_RemoteLogClientLevel_size(swigCPtr);
    return ret;
  }

  public bool empty() {
    bool ret = rennovioPINVOKE.std_map_String_RemoteLogClientLevel_empty(swigCPtr);
    return ret;
  }

  public void Clear() {
    rennovioPINVOKE.std_map_String_RemoteLogClientLevel_Clear(swigCPtr);
  }

  private RemoteLogClient.Level getitem(String key) {
    // The native call returns the level as an integer, which is cast back to the enum.
    RemoteLogClient.Level ret = (RemoteLogClient.Level)rennovioPINVOKE.std_map_String_RemoteLogClientLevel_getitem(swigCPtr, String.getCPtr(key));
    if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(String key, RemoteLogClient.Level x) {
    // The enum is passed as its int value; the indexer setter reaches the native map through this
    // method, not through Add.
    rennovioPINVOKE.std_map_String_RemoteLogClientLevel_setitem(swigCPtr, String.getCPtr(key), (int)x);
    if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool ContainsKey(String key) {
    bool ret = rennovioPINVOKE.std_map_String_RemoteLogClientLevel_ContainsKey(swigCPtr, String.getCPtr(key));
    if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Add(String key, RemoteLogClient.Level val) {
    rennovioPINVOKE.std_map_String_RemoteLogClientLevel_Add(swigCPtr, String.getCPtr(key), (int)val);
    if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
  }

  public bool Remove(String key) {
    bool ret = rennovioPINVOKE.std_map_String_RemoteLogClientLevel_Remove(swigCPtr, String.getCPtr(key));
    if (rennovioPINVOKE.SWIGPendingException.Pending) throw rennovioPINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private IntPtr create_iterator_begin() {
    // Each iterator returned here has to be passed to destroy_iterator once reading is done.
    IntPtr ret = rennovioPINVOKE.std_map_String_RemoteLogClientLevel_create_iterator_begin(swigCPtr);
    return ret;
  }

  private String get_next_key(IntPtr swigiterator) {
    String ret = new String(rennovioPINVOKE.std_map_String_RemoteLogClientLevel_get_next_key(swigCPtr, swigiterator), false);
    return ret;
  }

  private void destroy_iterator(IntPtr swigiterator) {
    rennovioPINVOKE.std_map_String_RemoteLogClientLevel_destroy_iterator(swigCPtr, swigiterator);
  }

}

}
