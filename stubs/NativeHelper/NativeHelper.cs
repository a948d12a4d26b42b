// Stand-in for the company's device bridge (Util.NativeHelper): the device's region, and the Facebook user settings written to Player.log.
using System.Globalization;
using UnityEngine;

namespace Util
{
    public static class NativeHelper
    {
        /// <summary>
        /// TestFlight is an iOS channel; this is the Android build.
        /// </summary>
        public static bool IsTestFlightBuild()
        {
            return false;
        }

        public static string GetCountry()
        {
            return RegionInfo.CurrentRegion.TwoLetterISORegionName;
        }

        public static void SetFacebookUserID(string userId)
        {
            Debug.Log("[NativeHelper] Facebook user id " + userId);
        }

        public static void SetFacebookUserProperty(string key, string value)
        {
            Debug.Log("[NativeHelper] Facebook user property " + key + "=" + value);
        }
    }
}
