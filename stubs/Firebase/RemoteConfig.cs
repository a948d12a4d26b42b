// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, legacy static API): the game's defaults, and a fetch that takes the values published in the JSON file the player names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Error,
        Throttled
    }

    public enum ValueSource
    {
        StaticValue,
        DefaultValue,
        RemoteValue
    }

    public struct ConfigInfo
    {
        public DateTime FetchTime { get; internal set; }
        public LastFetchStatus LastFetchStatus { get; internal set; }
        public FetchFailureReason LastFetchFailureReason { get; internal set; }
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigSettings
    {
        public bool IsDeveloperMode { get; set; }
    }

    public struct ConfigValue
    {
        internal ConfigValue(string text, ValueSource source)
        {
            StringValue = text;
            Source = source;
        }

        public string StringValue { get; }
        public ValueSource Source { get; }

        /// <summary>
        /// 0 when the value is not a whole number.
        /// </summary>
        public long LongValue
        {
            get { return long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n) ? n : 0; }
        }

        public bool BooleanValue
        {
            get { return string.Equals(StringValue, "true", StringComparison.OrdinalIgnoreCase) || StringValue == "1"; }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
        private static Dictionary<string, string> active = new Dictionary<string, string>();
        private static Dictionary<string, string> fetched;
        private static ConfigInfo info;

        static FirebaseRemoteConfig()
        {
            Engine.Resetting += () =>
            {
                defaults.Clear();
                active = new Dictionary<string, string>();
                fetched = null;
                info = new ConfigInfo();
                Settings = new ConfigSettings();
                PublishedValuesFile = null;
            };
        }

        /// <summary>
        /// Stand-in setting: a JSON object of key to value, what is published on the server.
        /// None set means nothing is published.
        /// </summary>
        public static string PublishedValuesFile { get; set; }

        public static ConfigSettings Settings { get; set; }

        public static ConfigInfo Info
        {
            get { return info; }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            foreach (KeyValuePair<string, object> pair in defaults)
            {
                FirebaseRemoteConfig.defaults[pair.Key] = Text(pair.Value);
            }
        }

        /// <summary>
        /// Completes on the next frame: offline the fetch fails, online it takes the published
        /// values. They are used once ActivateFetched is called.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            // cacheExpiration and Settings.IsDeveloperMode are ignored here, so every call reads
            // the published values anew. Firebase instead answers a fetch from its cache while the
            // cache is younger than cacheExpiration, and throttles frequent fetches outside
            // developer mode. Because of that, Throttled and ThrottledEndTime are never set here.
            TaskCompletionSource<bool> done = new TaskCompletionSource<bool>();
            bool online = Engine.Online;
            info.LastFetchStatus = LastFetchStatus.Pending;
            Engine.Post(() =>
            {
                Dictionary<string, string> values = online ? ReadPublished() : null;
                if (values != null)
                {
                    fetched = values;
                    info.LastFetchStatus = LastFetchStatus.Success;
                    info.FetchTime = DateTime.Now;
                    Debug.Log("[Firebase] remote config fetched " + values.Count + " values");
                }
                else
                {
                    info.LastFetchStatus = LastFetchStatus.Failure;
                    info.LastFetchFailureReason = FetchFailureReason.Error;
                    Debug.Log("[Firebase] remote config fetch failed");
                }
                done.SetResult(true);
            });
            return done.Task;
        }

        /// <summary>
        /// True when there were fetched values not yet active.
        /// </summary>
        public static bool ActivateFetched()
        {
            if (fetched == null)
            {
                return false;
            }
            active = fetched;
            fetched = null;
            return active.Count > 0;
        }

        public static ConfigValue GetValue(string key)
        {
            if (active.TryGetValue(key, out string remote))
            {
                return new ConfigValue(remote, ValueSource.RemoteValue);
            }
            if (defaults.TryGetValue(key, out string fallback))
            {
                return new ConfigValue(fallback, ValueSource.DefaultValue);
            }
            return new ConfigValue(string.Empty, ValueSource.StaticValue);
        }

        /// <summary>
        /// The published values, none when no file is set; null when the file cannot be read.
        /// </summary>
        private static Dictionary<string, string> ReadPublished()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (PublishedValuesFile == null)
            {
                return values;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(PublishedValuesFile)))
                {
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        values[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                    }
                }
                return values;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException || e is InvalidOperationException)
            {
                Debug.LogError("[Firebase] cannot read the published remote config " + PublishedValuesFile + ": " + e.Message);
                return null;
            }
        }

        private static string Text(object value)
        {
            if (value is bool b)
            {
                return b ? "true" : "false";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
        }
    }
}
