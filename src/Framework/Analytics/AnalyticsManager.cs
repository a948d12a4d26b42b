/*
 * Fans analytics calls from game code out to every configured SDK wrapper. A single persistent
 * component stores itself as the static instance and builds one IAnalytics wrapper per entry of
 * SupportedSDKList. It subscribes each wrapper's methods to private multicast events, then raises
 * the init event once. Each later log or payment call raises the matching event, so every wrapper
 * gets the same arguments, including the ignore list that each wrapper checks for its own entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Facebook.Unity;
using Firebase;
using Firebase.Analytics;

namespace Framework.Analytics
{
    public class AnalyticsManager : MonoBehaviour
    {
        /// <summary>
        /// Set in the Inspector; its order is the order in which wrappers are initialized and
        /// notified. A repeated entry builds a second wrapper of that kind, so that SDK receives
        /// each event twice.
        /// </summary>
        public List<AnalyticsSDK> SupportedSDKList;
        private List<IAnalytics> SDKWrapperList;

        private static AnalyticsManager instance;
        public static AnalyticsManager Instance { get { return instance; } }

        /// <summary>
        /// One raise of these events calls every subscribed wrapper in subscription order; if a
        /// handler throws, the handlers after it are skipped for that raise.
        /// </summary>
        private delegate void OnInit();
        private event OnInit onInitEvent;

        private delegate void OnLog(string eventName, List<AnalyticsSDK> ignoreSDKs = null);
        private event OnLog onLogEvent;

        private delegate void OnLogWithParameters(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null);
        private event OnLogWithParameters onLogWithParametersEvent;

        private delegate void OnPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null);
        private event OnPayment onPaymentEvent;

        private bool isInited = false;
        private bool isTestFlight = false;
        public const string is_tester_key = "is_tester";
        public const string join_date = "JoinDate";
        public const string Media_source = "Mediasource";
        
        // Use this for initialization
        void Awake()
        {

            // The first instance wins and survives scene loads, while a copy in a later scene
            // removes its own game object, so Init runs only once.
            if (instance == null)
            {
                instance = this;
                DontDestroyOnLoad(this);
                Init();
            }
            else if (instance != this)
            {
                Destroy(gameObject);
            }
        }

        private void Init()
        {
            if (isInited)
                return;
            // Read before any wrapper exists, because the Facebook and Firebase Init methods ask
            // IsTester for this value through Instance.
            isTestFlight = Util.NativeHelper.IsTestFlightBuild();

            SDKWrapperList = new List<IAnalytics>();

            if (SupportedSDKList != null && SupportedSDKList.Count > 0)
            {
                for (int i = 0; i < SupportedSDKList.Count; i++)
                {
                    IAnalytics iWrapper = createAnalyticWrapperFromType(SupportedSDKList[i]);

                    if (iWrapper != null)
                    {
                        onInitEvent += iWrapper.Init;
                        onLogEvent += iWrapper.LogEvent;
                        onLogWithParametersEvent += iWrapper.LogEvent;
                        onPaymentEvent += iWrapper.LogPayment;
                        SDKWrapperList.Add(iWrapper);
                    }
                }

                // Raised once, after every wrapper has been subscribed.
                if (onInitEvent != null)
                    onInitEvent();
            }
            // Set even when no wrapper was built; the events then stay null and the log methods do
            // nothing.
            isInited = true;
        }

        public void InitUserProperties()
        {
           
        }

        public void LogEvent(string eventName, List<AnalyticsSDK> ignoreSDKs = null)
        {
            // Null when no wrapper subscribed, so the call is dropped.
            if (onLogEvent != null)
                onLogEvent(eventName, ignoreSDKs);
        }

        public void LogEventWithParameters(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (onLogWithParametersEvent != null)
                onLogWithParametersEvent(eventName, parameters, ignoreSDKs);
        }

        public void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null)
        {
            if (onPaymentEvent != null)
                onPaymentEvent(productName, productId, quantity, price, currency, transactionId, otherParameters, ignoreSDKs);
        }

        private IAnalytics createAnalyticWrapperFromType(AnalyticsSDK sdkType)
        {
            switch (sdkType)
            {
                case AnalyticsSDK.Flurry: return new FlurryAnalyticsWrapper();
                case AnalyticsSDK.Facebook: return new FacebookAnalyticsWrapper();
                case AnalyticsSDK.Firebase: return new FirebaseAnalyticsWrapper();
                case AnalyticsSDK.Fabric: return new FabricAnalyticsWrapper();
                case AnalyticsSDK.AppsFlyer: return new AppsFlyerAnalyticsWrapper();
                // An unhandled value yields null, which Init skips.
                default: return null;
            }
        }

        public bool IsTester()
        {
            return isTestFlight;
        }
    }
}
