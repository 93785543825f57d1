/*
 * Keeps one PlayerPrefs entry in memory so repeated reads don't go back to storage. The abstract
 * base holds the key, a cached value and a loaded flag, and each subclass maps GetValue and
 * SetValue to the matching PlayerPrefs call for int, string, float or bool. The first Get loads
 * the stored value, with the constructor default as the fallback. Set writes through only when the
 * value changes or nothing has been loaded yet.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DeviceParams
{
    public abstract class CachedPlayerPref<T>
    {
        public readonly string name;

        private T value;
        /// <summary>
        /// True once the cached value is taken to match storage, either after the first Get or
        /// after any Set. While false, value still holds the constructor default.
        /// </summary>
        private bool up;


        public CachedPlayerPref(string name, T defaultValue)
        {
            this.name = name;
            this.value = defaultValue;
            this.up = false;
        }

        protected abstract T GetValue(T defaultValue);
        protected abstract void SetValue(T value);

        public T Get()
        {
            // After this first load PlayerPrefs is not read again, so changes made to the same key
            // elsewhere are not seen through this instance.
            if (!up)
            {
                up = true;
                value = GetValue(value);
            }
            return value;
        }

        public void Set(T value)
        {
            // Before the first load the write always happens, even when the value equals the
            // default, because the stored entry may differ. A Set made before any Get also means
            // Get never reads storage.
            if (!up || !EqualityComparer<T>.Default.Equals(this.value, value))
            {
                up = true;
                this.value = value;
                SetValue(value);
            }
        }

        /// <summary>
        /// Lets an instance stand where a T is expected, e.g. int n = pref. A null instance throws
        /// here.
        /// </summary>
        public static implicit operator T(CachedPlayerPref<T> ppInstance)
        {
            return ppInstance.Get();
        }
    }

    public class CachedPlayerPrefInt : CachedPlayerPref<int>
    {
        protected override int GetValue(int defaultValue)
        {
            return PlayerPrefs.GetInt(name, defaultValue);
        }

        protected override void SetValue(int value)
        {
            PlayerPrefs.SetInt(name, value);
        }

        public CachedPlayerPrefInt(string name, int defaultValue) : base(name, defaultValue)
        {
        }
    }

    public class CachedPlayerPrefString : CachedPlayerPref<string>
    {
        protected override string GetValue(string defaultValue)
        {
            return PlayerPrefs.GetString(name, defaultValue);
        }

        protected override void SetValue(string value)
        {
            PlayerPrefs.SetString(name, value);
        }


        public CachedPlayerPrefString(string name, string defaultValue) : base(name, defaultValue)
        {
        }
    }

    public class CachedPlayerPrefFloat : CachedPlayerPref<float>
    {
        protected override float GetValue(float defaultValue)
        {
            return PlayerPrefs.GetFloat(name, defaultValue);
        }

        protected override void SetValue(float value)
        {
            PlayerPrefs.SetFloat(name, value);
        }


        public CachedPlayerPrefFloat(string name, int defaultValue) : base(name, defaultValue)
        {
        }
    }

    public class CachedPlayerPrefBool : CachedPlayerPref<bool>
    {
        protected override bool GetValue(bool defaultValue)
        {
            // Stored as 1 or 0, so any other stored integer, such as 2, reads back as false.
            return PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) == 1;
        }

        protected override void SetValue(bool value)
        {
            PlayerPrefs.SetInt(name, value ? 1 : 0);
        }


        public CachedPlayerPrefBool(string name, bool defaultValue) : base(name, defaultValue)
        {
        }
    }
}
