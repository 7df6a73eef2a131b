// Stand-in for the Heyzap ads SDK's HZInterstitialAd: no ad SDK is here; the ads stand-in (TGTools.Ads) always has an ad to
// show, so a interstitial ad is available.
namespace Heyzap
{
    public static class HZInterstitialAd
    {
        public static bool IsAvailable()
        {
            return TGTools.Ads != null;
        }
    }
}
