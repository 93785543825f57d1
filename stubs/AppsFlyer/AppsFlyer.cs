// Stand-in for the AppsFlyer attribution plugin (global namespace): tracking without a network, so each call
// has no effect.
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static void setAppID(string appleAppId)
    {
    }

    public static void setMinTimeBetweenSessions(int seconds)
    {
    }

    public static void init(string devKey, string callbackObject)
    {
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
    }
}
