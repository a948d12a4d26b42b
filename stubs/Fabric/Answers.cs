// Stand-in for Fabric Answers (Fabric.Answers): each custom event and purchase is written to Player.log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("[Fabric] event " + eventName + Format(customAttributes));
        }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null, string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>
            {
                { "price", price },
                { "currency", currency },
                { "success", success },
                { "itemType", itemType },
                { "itemId", itemId }
            };
            Debug.Log("[Fabric] purchase " + itemName + Format(fields.Where(f => f.Value != null)) + Format(customAttributes));
        }

        private static string Format(IEnumerable<KeyValuePair<string, object>> attributes)
        {
            return attributes == null ? string.Empty : string.Concat(attributes.Select(a => " " + a.Key + "=" + Convert.ToString(a.Value, CultureInfo.InvariantCulture)));
        }
    }
}
