// Stand-in for Unity's Application, SystemInfo, Screen, GUIUtility and the Android Java bridge: stored,
// configurable values describing a desktop player; OpenURL only logs the address; no advertising id and no
// Java side.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.cynetor.game";
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get { return Environment.GetEnvironmentVariable("CYNETOR_PERSISTENT_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData"); }
        }

        /// <summary>The data folder (see Resources): the asset bundles are its subfolders.</summary>
        public static string streamingAssetsPath
        {
            get { return Resources.folder; }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        /// <summary>No advertising identifier on a desktop player: false, and the callback is not called.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }
    }

    public static class GUIUtility
    {
        /// <summary>The clipboard's text.</summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    /// <summary>A Java object of the Android player; a desktop player has no Java side: its fields read as their
    /// default and its calls give empty objects (or default values).</summary>
    public class AndroidJavaObject : IDisposable
    {
        public T Get<T>(string fieldName)
        {
            return Result<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>();
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>();
        }

        private static T Result<T>()
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "Desktop"; } }
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height }; }
        }

        public static Resolution[] resolutions
        {
            get { return new[] { currentResolution }; }
        }
    }
}
