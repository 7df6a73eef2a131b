// Stand-in for UnityEngine's AssetBundleRequest (plain, in-process): an AsyncOperation that completes at
// the start of the next frame, holding the loaded asset (readable at once, as Unity's asset getter waits
// for the load).
namespace UnityEngine
{
    public class AssetBundleRequest : AsyncOperation
    {
        readonly Object loadedAsset;

        internal AssetBundleRequest(Object asset)
        {
            loadedAsset = asset;
            CompleteNextFrame();
        }

        public Object asset { get { return loadedAsset; } }
    }
}
