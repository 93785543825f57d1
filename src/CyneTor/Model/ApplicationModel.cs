/*
 * Exposes build, device and advertising details and a first-session flag. Build and device values
 * are read from Application and SystemInfo on each access. The advertising id arrives later
 * through a callback that updates the fields and then raises advertisingIdChanged. The
 * first-session and rating-population flags live in PlayerPrefs and are written together by
 * SetFirstSession.
 */
using Signal;
using Valmetec.Model;
using UnityEngine;

namespace CyneTor.Model
{
    public class ApplicationModel : IModel
    {
        private const string BUILD_ID_PREFIX = "tcowl_";
        private const string IOS_MACHINE_ID = "0200000000";

        public const string GAME_VERSION = "LIVETEST1";
        public const string SUB_VERSION = "Beta";
        
        //AppsFlyer
        public const string APPSFLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";

        private bool _trackingEnabled = false;
        private string _advertisingId = string.Empty;

        // Feedback
        public const string DEFAULT_AUTH = "SilentLogin";
        public const string EXTERNAL_URL_DISCORD = "https://discord.gg/example";
        public const string EXTERNAL_URL_SURVEY = "https://survey.example/jfe/form/SURVEY_ID_PLACEHOLDER?UID="; 

        public const string APP_ID = "YOUR_APP_ID";

        private Signal<string> _advertisingIdChanged = new Signal<string>();

        /// <summary>
        /// With an application version of X, this gives "tcowl_X_LIVETEST1".
        /// </summary>
        public string buildId { get => BUILD_ID_PREFIX + Application.version + "_" + GAME_VERSION; }
        public string gameSku { get => Application.identifier; }
        public string buildversion { get => Application.version;}

        public string machineId { get => SystemInfo.deviceUniqueIdentifier; }
        public string osVersion { get => SystemInfo.operatingSystem; }
        public string hardware { get => SystemInfo.deviceModel; }

        public string providerAuth { get => DEFAULT_AUTH; }

        public string advertisingId
        {
            get { return _advertisingId; }
        }

        public bool trackingEnabled
        {
            get { return _trackingEnabled; }
        }

        public bool isRatingPopulation
        {
            get {
                // True only after SetFirstSession has stored 1; before that, the default of 0
                // makes it false.
                return PlayerPrefs.GetInt("TCSF_Rating_Population", 0) == 1;
            }
        }

        public Signal<string> advertisingIdChanged { get { return _advertisingIdChanged; } }

        public static bool GetFirstSession()
        {
            // Stays true until SetFirstSession writes 1 to the session key.
            return PlayerPrefs.GetInt("TCSF_First_Session", 0) == 0;
        }
        public static void SetFirstSession()
        {
            // Random.Range with int bounds excludes the maximum, so population is 0 or 1 with even
            // odds.
            int population = Random.Range(0,2);
            PlayerPrefs.SetInt("TCSF_Rating_Population", population);
            PlayerPrefs.SetInt("TCSF_First_Session", 1);
        }

        public void GetAdvertisingId()
        {
            // The returned bool only tells whether the request is supported. The id may arrive
            // later, so listen to advertisingIdChanged rather than reading advertisingId right
            // after this call.
            bool advertisingIdSupported = Application.RequestAdvertisingIdentifierAsync((string advertisingId, bool trackingEnabled, string error)=> 
            {
                _advertisingId = advertisingId;
                _trackingEnabled = trackingEnabled;
                advertisingIdChanged.Execute(advertisingId);
            });

            Debug.Log("[DNA] Advertising ID supported : " + advertisingIdSupported);
        }

        public long GetInstallDate()
        {
            // Goes through the Android Java bridge: the current activity, its PackageManager, then
            // the package info for this app's identifier. firstInstallTime is in milliseconds
            // since the Unix epoch, and this works only on Android.
            var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var currentActivityObject = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            var packageManager = currentActivityObject.Call<AndroidJavaObject>("getPackageManager");
            var packageInfo = packageManager.Call<AndroidJavaObject>("getPackageInfo", new object[] { gameSku, 0 });
            return packageInfo.Get<long>("firstInstallTime");
        }

        public void Destroy()
        {

        }

        public void Reset()
        {

        }
    }
}
