/*
 * Forwards events to AppsFlyer as rich events whose parameters are all strings. Init sets the app
 * ID and starts the tracker. Each log method returns early when the ignore list contains
 * AppsFlyer.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Analytics
{
    public class AppsFlyerAnalyticsWrapper : IAnalytics
    {
        public void Init()
        {
            AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
            // The second argument names the object that receives the tracker's callbacks.
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
            
            Debug.Log("AppsFlyer:GetConversionData");
            
        }

        public void LogEvent(string eventName, List<AnalyticsSDK> ignoreSDKs = null)
        {
            // With no parameters, an empty dictionary is sent rather than null.
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.AppsFlyer) >= 0) return;
            
            AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>());
            
        }

        public void LogEvent(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.AppsFlyer) >= 0) return;
            
            // Stays null for a null or empty dictionary, and that case sends the same empty
            // dictionary as the overload without parameters.
            Dictionary<string, string> tempParams = null;
            // Every value is flattened with ToString under the current culture, so 3 becomes "3";
            // a null value becomes an empty string.
            if (parameters != null && parameters.Count > 0)
            {
                tempParams = new Dictionary<string, string>();
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    tempParams[pair.Key] = System.Convert.ToString(pair.Value);
                }
            }
            if (tempParams == null)
            {
                Debug.Log("Track appsflyer null event");
                AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>());
            }
            else
            {
                Debug.Log("Track appsflyer normal event");
                AppsFlyer.trackRichEvent(eventName, tempParams);
            }

        }

        public void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.AppsFlyer) >= 0) return;
            
        }

    }
}
