/*
 * Sends events and purchases to Fabric Answers; Init does nothing, so Answers is used without
 * setup here. Custom events pass the parameter dictionary on unchanged, or null when there are
 * none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Analytics
{
    public class FabricAnalyticsWrapper : IAnalytics
    {
        public void Init()
        {

        }

        public void LogEvent(string eventName, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Fabric) >= 0) return;

            Fabric.Answers.Answers.LogCustom(eventName, null);
        }

        public void LogEvent(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Fabric) >= 0) return;

            Fabric.Answers.Answers.LogCustom(eventName, parameters);
        }

        public void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Fabric) >= 0) return;

            // quantity and transactionId are added first, so a caller's entry with the same key is
            // skipped rather than overwriting them; for example, otherParameters holding quantity
            // 5 still logs the real quantity.
            Dictionary<string, object> tempParams = new Dictionary<string, object>();
            tempParams["quantity"] = quantity;
            tempParams["transactionId"] = transactionId;

            if (otherParameters != null)
            {
                foreach (KeyValuePair<string, object> pair in otherParameters)
                {
                    if (!tempParams.ContainsKey(pair.Key))
                    {
                        tempParams.Add(pair.Key, pair.Value);
                    }
                }
            }
            // The double price is converted to decimal, so 0.99 is sent as 0.99m.
            Fabric.Answers.Answers.LogPurchase(System.Convert.ToDecimal(price), currency, true, productName, null, productId, tempParams);
        }

    }
}
