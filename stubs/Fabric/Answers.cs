// Stand-in for Fabric Answers (Fabric.Answers): each custom event and purchase is written to Player.log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("[Fabric] event " + eventName + Debug.Pairs(customAttributes));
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
            Debug.Log("[Fabric] purchase " + itemName + Debug.Pairs(fields.Where(f => f.Value != null)) + Debug.Pairs(customAttributes));
        }
    }
}
