/*
 * Passes events to Firebase Analytics and records two user properties. Init sets the tester flag.
 * On the first launch as tracked by PlayerPrefs, it stores a join date both locally under JoinDate
 * and as a user property. The overload with parameters converts a loosely typed dictionary into
 * Firebase Parameter values according to each value's runtime type.
 */
using Firebase.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Analytics
{
    public class FirebaseAnalyticsWrapper : IAnalytics
    {
        public void Init()
        {
            FirebaseAnalytics.SetUserProperty(AnalyticsManager.is_tester_key, AnalyticsManager.Instance.IsTester().ToString());
            
            // GetInt returns 0 when the key is missing, so the block runs until 111 has been
            // stored. On later launches the join date is not set as a property again.
            int firstLaunch = PlayerPrefs.GetInt("FirstLauch");
            if (firstLaunch != 111)
            {
                PlayerPrefs.SetInt("FirstLauch",111);
                // Eight digits, year then month then day, in local time.
                PlayerPrefs.SetString("JoinDate", DateTime.Now.ToString("yyyyMMdd"));   
                FirebaseAnalytics.SetUserProperty(AnalyticsManager.join_date, DateTime.Now.ToString("yyyyMMdd"));             
            }
        }

        public void LogEvent(string eventName, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Firebase) >= 0) return;

            FirebaseAnalytics.LogEvent(eventName);

        }

        public void LogEvent(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Firebase) >= 0) return;

            Parameter[] tempParams = null;
            if (parameters != null && parameters.Count > 0)
            {
                List<Parameter> list = new List<Parameter>();
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    // Integer types become a long parameter, and float, double or decimal become a
                    // double. For example, 3 becomes 3L and 2.5f becomes 2.5. Any other value,
                    // such as a bool or a string, is sent as its ToString text, so true becomes
                    // "True".
                    if (pair.Value is int || pair.Value is uint || pair.Value is long || pair.Value is ulong)
                    {
                        list.Add(new Parameter(pair.Key, Convert.ToInt64(pair.Value)));
                    }
                    else if (pair.Value is float || pair.Value is double || pair.Value is decimal)
                    {
                        list.Add(new Parameter(pair.Key, Convert.ToDouble(pair.Value)));
                    }
                    else
                    {
                        list.Add(new Parameter(pair.Key, pair.Value.ToString()));
                    }
                }
                tempParams = list.ToArray();
            }
            if (tempParams != null)
            {
                FirebaseAnalytics.LogEvent(eventName, tempParams);
            }
            else
            {
                FirebaseAnalytics.LogEvent(eventName);
            }
        }

        public void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null)
        {
            
        }

    }
}
