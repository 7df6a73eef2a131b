// Stand-in for the Heyzap ads SDK's HZVideoAd: no ad SDK is here; the ads stand-in (TGTools.Ads) always has an ad to
// show, so a video ad is available.
namespace Heyzap
{
    public static class HZVideoAd
    {
        public static bool IsAvailable()
        {
            return TGTools.Ads != null;
        }
    }
}
