using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Framework.Analytics;
using UnityEngine;
using XBlock;

namespace MisaVan
{
    /// <summary>
    /// The game's analytics calls. Each one reaches AnalyticsManager under the enum value's name,
    /// and AnalyticsManager hands it to the SDKs in its list.
    /// </summary>
    public static class TrackingManager
    {
        /// <summary>
        /// Passed as the ignore list when an event must not reach AppsFlyer.
        /// </summary>
        public static List<AnalyticsSDK> IgnoreAppflyerSDK = new List<AnalyticsSDK> { AnalyticsSDK.AppsFlyer };

        private static readonly List<AnalyticsSDK> allButAppsflyer = new List<AnalyticsSDK> { AnalyticsSDK.Flurry, AnalyticsSDK.Facebook, AnalyticsSDK.Firebase, AnalyticsSDK.Fabric };

        public static void TrackEvent(EventTrackingType type, Dictionary<string, object> parameters = null, List<AnalyticsSDK> ignoreSDKs = null)
        {
            Log(type.ToString(), parameters, ignoreSDKs);
        }

        public static void TrackingGameEvent(EventTrackingType type, string key1, object value1)
        {
            TrackEvent(type, new Dictionary<string, object> { { key1, value1 } });
        }

        public static void TrackingGameEvent(EventTrackingType type, string key1, object value1, string key2, object value2)
        {
            TrackEvent(type, new Dictionary<string, object> { { key1, value1 }, { key2, value2 } });
        }

        public static void TrackingTapButton(TapButtonName button)
        {
            Log(button.ToString(), null, null);
        }

        /// <summary>
        /// Also records the screen as the current one, which the back key and the ads read.
        /// </summary>
        public static void TrackingScreenView(ScreenView screen)
        {
            GameLogic.Instance.CurrentScreenView = screen;
            TrackEvent(EventTrackingType.SCREEN_VIEW, new Dictionary<string, object> { { ParameterTrackingName.SCREEN_ID, screen.ToString() } });
        }

        /// <summary>
        /// Reaches AppsFlyer only.
        /// </summary>
        public static void TrackAppsflyer(EventTrackingType type, Dictionary<string, object> parameters = null)
        {
            Log(type.ToString(), parameters, allButAppsflyer);
        }

        private static void Log(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs)
        {
            if (AnalyticsManager.Instance == null)
            {
                return;
            }
            if (parameters == null)
            {
                AnalyticsManager.Instance.LogEvent(eventName, ignoreSDKs);
            }
            else
            {
                AnalyticsManager.Instance.LogEventWithParameters(eventName, parameters, ignoreSDKs);
            }
        }

        /// <summary>
        /// Reads the CPC file that the remote config's download stored: a CSV whose header names
        /// its columns (country, platform, format, cpc, in any order). Gives 0 when the file, the
        /// columns or the row are missing.
        /// </summary>
        public static float GetCPCByCountry(string country, string adFormat, string platform)
        {
            if (!File.Exists(FileUtils.CPC_DATA_FILE_PATH))
            {
                return 0;
            }
            string[] lines = File.ReadAllLines(FileUtils.CPC_DATA_FILE_PATH);
            if (lines.Length == 0)
            {
                return 0;
            }
            List<string> header = new List<string>(Array.ConvertAll(lines[0].Split(','), c => c.Trim().ToLowerInvariant()));
            int countryColumn = header.IndexOf("country");
            int platformColumn = header.IndexOf("platform");
            int formatColumn = header.IndexOf("format");
            int cpcColumn = header.IndexOf("cpc");
            if (countryColumn < 0 || platformColumn < 0 || formatColumn < 0 || cpcColumn < 0)
            {
                return 0;
            }
            for (int i = 1; i < lines.Length; i++)
            {
                string[] cells = Array.ConvertAll(lines[i].Split(','), c => c.Trim());
                if (cells.Length < header.Count)
                {
                    continue;
                }
                if (string.Equals(cells[countryColumn], country, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(cells[platformColumn], platform, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(cells[formatColumn], adFormat, StringComparison.OrdinalIgnoreCase)
                    && float.TryParse(cells[cpcColumn], NumberStyles.Float, CultureInfo.InvariantCulture, out float cpc))
                {
                    return cpc;
                }
            }
            return 0;
        }
    }
}
