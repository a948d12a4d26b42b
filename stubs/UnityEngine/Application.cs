// Stand-in for Unity's device and utility API: Application, Screen, Time, Input, Camera, Debug, PlayerPrefs, JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        Android = 11,
        IPhonePlayer = 8
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Application
    {
        public static string identifier
        {
            get { return "com.example.windpi"; }
        }

        public static string productName
        {
            get { return "WindPi"; }
        }

        /// <summary>
        /// This is the Android build.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static NetworkReachability internetReachability
        {
            get { return Engine.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        public static string persistentDataPath
        {
            get { return Engine.DataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(Engine.DataPath, "StreamingAssets"); }
        }

        public static void OpenURL(string url)
        {
            Engine.Notice("open " + url);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public sealed class Screen
    {
        public static int width
        {
            get { return Engine.ScreenWidth; }
        }

        public static int height
        {
            get { return Engine.ScreenHeight; }
        }

        public static float dpi
        {
            // Fixed at 420 in this stub; Unity reports the device's screen density.
            get { return 420; }
        }

        public static bool fullScreen { get; set; } = true;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // Built from a hash of the data folder's path here, where Unity gives an identifier of
            // the device.
            get { return "device-" + ((uint)Animator.StringToHash(Path.GetFullPath(Engine.DataPath))).ToString("x"); }
        }

        public static string operatingSystem
        {
            // Fixed in this stub; Unity reports the system of the device it runs on.
            get { return "Android OS 9 / API-28"; }
        }
    }

    public class Time
    {
        public static float deltaTime
        {
            get { return Engine.FrameTime; }
        }
    }

    public class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        public static Vector3 mousePosition
        {
            get { return Engine.pointer; }
        }

        /// <summary>
        /// Only button 0 is ever reported, here and in GetMouseButtonUp; Unity also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.pressedThisFrame;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && Engine.releasedThisFrame;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keysThisFrame.Contains(key);
        }
    }

    /// <summary>
    /// An orthographic camera looking down the z axis; its aspect is the screen's.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        private float size = 10;

        public static Camera main
        {
            get
            {
                // The first active, enabled camera is taken whatever its tag, where Unity's
                // Camera.main requires the MainCamera tag.
                foreach (GameObject go in Engine.Objects)
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float orthographicSize
        {
            get { return size; }
            set { size = value; }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = size * 2, w = h * aspect;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float h = size * 2, w = h * aspect;
            return new Vector3(((p.x - c.x) / w + 0.5f) * Screen.width, ((p.y - c.y) / h + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    /// <summary>
    /// Writes to Player.log in the data folder, not to the screen; each start begins a new log.
    /// </summary>
    public class Debug
    {
        private static StreamWriter log;

        internal static void Open(string path)
        {
            log?.Dispose();
            log = new StreamWriter(path, false, new UTF8Encoding(false));
        }

        internal static void Flush()
        {
            log?.Flush();
        }

        internal static void Close()
        {
            log?.Dispose();
            log = null;
        }

        public static void Log(object message)
        {
            log?.WriteLine(string.Format("[{0,8:F2}] {1}", Engine.time, message));
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }

        public static void LogException(Exception e)
        {
            Engine.Errors.Add(e.GetType().Name + ": " + e.Message);
            Log("Exception: " + e);
        }

        /// <summary>
        /// " key=value" for each pair, as the SDK stand-ins log their parameters; empty for null.
        /// </summary>
        internal static string Pairs<T>(IEnumerable<KeyValuePair<string, T>> pairs)
        {
            return pairs == null ? string.Empty : string.Concat(pairs.Select(p => " " + p.Key + "=" + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>
    /// Kept in PlayerPrefs.json in the data folder; a missing key reads as the default.
    /// </summary>
    public class PlayerPrefs
    {
        /// <summary>
        /// HasKey, DeleteKey, DeleteAll and Save are not offered here, and changes reach the file
        /// only through the internal Flush.
        /// </summary>
        private static readonly JsonSerializerOptions indented = new JsonSerializerOptions { WriteIndented = true };
        private static string file;
        private static bool dirty;
        private static JsonObject values = new JsonObject();

        internal static void Load(string path)
        {
            file = path;
            dirty = false;
            values = File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
        }

        internal static void Flush()
        {
            if (!dirty || file == null)
            {
                return;
            }
            File.WriteAllText(file, values.ToJsonString(indented));
            dirty = false;
        }

        private static void Set(string key, JsonNode value)
        {
            values[key] = value;
            dirty = true;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return values.TryGetPropertyValue(key, out JsonNode node) && node is JsonObject o && o.ContainsKey("int") ? (int)o["int"] : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return values.TryGetPropertyValue(key, out JsonNode node) && node is JsonObject o && o.ContainsKey("float") ? (float)o["float"] : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return values.TryGetPropertyValue(key, out JsonNode node) && node is JsonObject o && o.ContainsKey("string") ? (string)o["string"] : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JsonObject { ["int"] = value });
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, new JsonObject { ["float"] = value });
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JsonObject { ["string"] = value });
        }
    }

    /// <summary>
    /// Hands on to System.Text.Json: public fields, enums as numbers.
    /// </summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Unlike Unity's JsonUtility, public properties are written and read too, and private
        /// [SerializeField] fields are not.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
