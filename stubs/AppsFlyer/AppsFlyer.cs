// Stand-in for the AppsFlyer plugin (global AppsFlyer): each rich event is written to Player.log.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppID(string appleAppId)
    {
        Debug.Log("[AppsFlyer] app id " + appleAppId);
    }

    public static void init(string devKey, string callbackObject)
    {
        Debug.Log("[AppsFlyer] init, callbacks to " + callbackObject);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("[AppsFlyer] event " + eventName + Debug.Pairs(eventValues));
    }
}
