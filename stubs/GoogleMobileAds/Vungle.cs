// Stand-in for the Vungle mediation extras of Google Mobile Ads (GoogleMobileAds.Api.Mediation.Vungle): built by the game but never sent with a request.
namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
        }
    }

    public class VungleRewardedVideoMediationExtras
    {
        public void SetAllPlacements(string[] placements)
        {
        }
    }
}
