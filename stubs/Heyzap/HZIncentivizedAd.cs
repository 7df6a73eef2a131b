// Stand-in for the Heyzap ads SDK's HZIncentivizedAd: no ad SDK is here; the ads stand-in (TGTools.Ads) always has an ad to
// show, so a rewarded video ad is available.
namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public static bool IsAvailable()
        {
            return TGTools.Ads != null;
        }
    }
}
