using System.Collections.Generic;

namespace Framework.Analytics
{
    /// <summary>
    /// One analytics SDK behind AnalyticsManager. Each call does nothing when its SDK is listed in
    /// ignoreSDKs.
    /// </summary>
    public interface IAnalytics
    {
        void Init();

        void LogEvent(string eventName, List<AnalyticsSDK> ignoreSDKs = null);

        void LogEvent(string eventName, Dictionary<string, object> parameters, List<AnalyticsSDK> ignoreSDKs = null);

        void LogPayment(string productName, string productId, int quantity, double price, string currency, string transactionId, Dictionary<string, object> otherParameters = null, List<AnalyticsSDK> ignoreSDKs = null);
    }
}
