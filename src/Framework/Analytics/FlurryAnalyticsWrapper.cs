using System.Collections.Generic;
using UnityEngine;
using KHD;

namespace Framework.Analytics
{
    public class FlurryAnalyticsWrapper : IAnalytics
    {
        public FlurryAnalyticsWrapper()
        {

        }

        public void Init()
        {
            FlurryAnalytics.Instance.SetDebugLogEnabled(false);
            FlurryAnalytics.Instance.StartSession("YOUR_FLURRY_API_KEY", "YOUR_FLURRY_APP_ID", false);
        }

        public void LogEvent(string eventName, List<AnalyticsSDK> ignoreSDKs = null)
        {
            // A null list logs as usual. A list that names Flurry skips this call entirely, even
            // if it also names other services.
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Flurry) >= 0)
            {
                return;
            }

            FlurryAnalytics.Instance.LogEvent(eventName);
        }

        public void LogEvent(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Flurry) >= 0)
            {
                return;
            }

            // Flurry takes string values only, so each value is sent as its ToString() text. Keys
            // carry over unchanged and cannot clash, since they come from a dictionary. A null or
            // empty set still logs the event with no parameters.
            Dictionary<string, string> flurryParams = new Dictionary<string, string>();
            if (parameters != null && parameters.Count > 0)
            {
                foreach (KeyValuePair<string, object> kvp in parameters)
                {
                    flurryParams.Add(kvp.Key, kvp.Value.ToString());
                }
            }

            FlurryAnalytics.Instance.LogEventWithParameters(eventName, flurryParams);
        }
        
        public void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Flurry) >= 0)
            {
                return;
            }

            // This calls the Android binding directly rather than the shared instance.
            FlurryAnalyticsAndroid.LogPayment(productName, productId, quantity, price, currency, transactionId, null);
        }
    }
}
