/*
 * Bridges analytics calls to the Facebook SDK. Init starts the SDK when needed. Once the SDK
 * reports it is initialized, NativeHelper sets the device identifier as the user ID and the tester
 * flag as a user property. Events are dropped while the SDK is not initialized, because FB.Init
 * reports completion later through InitCallback.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Framework.Analytics
{
    public class FacebookAnalyticsWrapper : IAnalytics
    {
        public void Init()
        {
             // When the SDK is already initialized no callback will come, so user properties are
             // set directly.
             if (!FB.IsInitialized)
             {
                 FB.Init(InitCallback, OnHideUnity);
             }
             else
             {
                 UpdateUserProperty();
             }    
        }

        private void UpdateUserProperty()
        {
            Util.NativeHelper.SetFacebookUserID(SystemInfo.deviceUniqueIdentifier);
            // Needs AnalyticsManager.Instance to be set; the manager assigns it before it calls
            // any wrapper's Init.
            Util.NativeHelper.SetFacebookUserProperty(AnalyticsManager.is_tester_key, AnalyticsManager.Instance.IsTester().ToString());            
        }

        private void InitCallback()
        {
            if (FB.IsInitialized)
            {
                UpdateUserProperty();
            }
            else
            {
                Debug.Log("Failed to Initialize the Facebook SDK");
            }
            
        }

        private void OnHideUnity(bool isGameShown)
        {
        }

        public void LogEvent(string eventName, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Facebook) >= 0) return;

            if (!FB.IsInitialized)
            {
                return;
            }

            FB.LogAppEvent(eventName);
        }

        public void LogEvent(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Facebook) >= 0) return;

            if (!FB.IsInitialized)
            {
                return;
            }

            FB.LogAppEvent(eventName, parameters: parameters);
        }

        public void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (ignoreSDKs != null && ignoreSDKs.IndexOf(AnalyticsSDK.Facebook) >= 0) return; 
            // Fixed keys go in first, so keys of the same name in otherParameters are ignored.
            Dictionary<string, object> tempParams = new Dictionary<string, object>();
            tempParams["productName"] = productName;
            tempParams["productId"] = productId;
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
            
            // The price is narrowed to float, so for example 4.99 is sent as the nearest float
            // value.
            FB.LogPurchase((float)price, currency, tempParams);

        }

    }
}
