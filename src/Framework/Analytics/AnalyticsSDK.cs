/*
 * Names the analytics SDKs that a logged event can skip.
 */
namespace Framework.Analytics
{
    public enum AnalyticsSDK
    {
        Flurry,
        Facebook,
        Firebase,
        Fabric,
        AppsFlyer
    }
}
