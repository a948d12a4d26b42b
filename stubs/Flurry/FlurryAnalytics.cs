// Stand-in for the Flurry plugin (namespace KHD): each event and payment is written to Player.log.
using System.Collections.Generic;
using UnityEngine;

namespace KHD
{
    public class FlurryAnalytics
    {
        private static readonly FlurryAnalytics instance = new FlurryAnalytics();

        private FlurryAnalytics()
        {
        }

        public static FlurryAnalytics Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The stand-in writes every event to Player.log whatever this says.
        /// </summary>
        public void SetDebugLogEnabled(bool enabled)
        {
        }

        /// <summary>
        /// Both API keys and sendErrorsToFlurry are ignored here, so no key is checked, while the
        /// plugin needs a valid key to start a real Flurry session.
        /// </summary>
        public void StartSession(string iOSApiKey, string androidApiKey, bool sendErrorsToFlurry)
        {
            Debug.Log("[Flurry] session started");
        }

        public void LogEvent(string eventName)
        {
            Debug.Log("[Flurry] event " + eventName);
        }

        public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters)
        {
            Debug.Log("[Flurry] event " + eventName + Debug.Pairs(parameters));
        }
    }

    public static class FlurryAnalyticsAndroid
    {
        public static void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, string> parameters)
        {
            Debug.Log(string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "[Flurry] payment {0} productId={1} quantity={2} price={3} currency={4} transactionId={5}{6}",
                productName, productId, quantity, price, currency, transactionId, Debug.Pairs(parameters)));
        }
    }
}
