/*
 * Turns JSON text into plain .NET values and reads text back out of them. JsonDecode parses with
 * System.Text.Json and hands the root to Decode, which walks it recursively and copies every node
 * into new dictionaries, lists and primitives. parseJsonString then takes one key from such a
 * decoded object, and MDebug wraps Unity log messages in colour tags.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Cloud
{
    /// <summary>
    /// Decodes JSON into plain values: objects become Dictionary&lt;string, object&gt;, arrays
    /// List&lt;object&gt;, numbers long or double, and strings, booleans and null stay as they are.
    /// </summary>
    public class GenericsJSONParser
    {
        /// <summary>
        /// Gives null when the text is not JSON.
        /// </summary>
        public static object JsonDecode(string json)
        {
            // Empty or null text returns null at once, the same result as text that fails to
            // parse.
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                // The document is disposed when this block ends, which is fine because Decode
                // builds new collections and strings and keeps no JsonElement.
                using (JsonDocument document = JsonDocument.Parse(json))
                {
                    return Decode(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    // Because this uses indexer assignment, a key repeated in the JSON keeps its
                    // last value.
                    Dictionary<string, object> obj = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        obj[property.Name] = Decode(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(Decode(item));
                    }
                    return list;
                case JsonValueKind.Number:
                    // "3" becomes long 3, and "3.5" becomes double 3.5. A whole number beyond
                    // long's range falls back to double.
                    return element.TryGetInt64(out long whole) ? (object)whole : element.GetDouble();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }

    public static class JsonExtension
    {
        /// <summary>
        /// The value under key of a decoded JSON object, as text; null when there is none.
        /// </summary>
        public static string parseJsonString(this object json, string key)
        {
            // A null from a failed decode, an array or a primitive all give null, so
            // JsonDecode(...).parseJsonString(key) needs no check between the two calls.
            Dictionary<string, object> obj = json as Dictionary<string, object>;
            if (obj == null || !obj.TryGetValue(key, out object value) || value == null)
            {
                return null;
            }
            // Numbers and booleans come back as invariant text: long 5 gives "5", double 2.5 gives
            // "2.5" and true gives "True".
            return System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class MDebug
    {
        public static void LogRed(string message)
        {
            // The colour tag is Unity rich text shown in the Console. The entry is a plain Log,
            // not a warning or an error.
            UnityEngine.Debug.Log("<color=red>" + message + "</color>");
        }

        public static void LogGreen(string message)
        {
            UnityEngine.Debug.Log("<color=green>" + message + "</color>");
        }
    }
}
