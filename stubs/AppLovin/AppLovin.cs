// Stand-in for the AppLovin mediation adapter (global AppLovin): its start-up only.
using UnityEngine;

public static class AppLovin
{
    public static void InitializeSdk()
    {
        Debug.Log("[AppLovin] SDK initialized");
    }
}
