/*
 * Caches loaded asset bundles by file path in one static dictionary, so each path is read from
 * disk once and later asset loads reuse it. GetAssetBundle creates the dictionary on demand and
 * returns either a cached bundle or a newly loaded and cached one. Both load methods go through it
 * and return null, after logging, when no bundle is available. UnloadAssetBundle drops and unloads
 * one path, and UnloadAllAssetBundles drops the whole cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TGAssetBundleManager
{
    private static Dictionary<string, AssetBundle> assetBundles = null;

    public static void UnloadAllAssetBundles()
    {
        // Passing true also unloads every object already loaded from the bundles, so assets taken
        // from them stop being usable. The cache is then nulled and rebuilt lazily on the next
        // call.
        AssetBundle.UnloadAllAssetBundles(true);
        assetBundles = null;
    }

    public static void UnloadAssetBundle(string assetBundlePath)
    {
        AssetBundle ab = null;
        if (assetBundles == null)
            assetBundles = new Dictionary<string, AssetBundle>();

        if (assetBundles.ContainsKey(assetBundlePath))
        {
            ab = assetBundles[assetBundlePath];
            ab.Unload(true);
            assetBundles.Remove(assetBundlePath);
            ab = null;
        }
        GC.Collect();
    }

    public static T LoadAssetFromAssetBundle<T>(string assetBundlePath, string assetName) where T : UnityEngine.Object
    {
        try
        {
            AssetBundle ab = GetAssetBundle(assetBundlePath);

            if (ab != null)
            {
                return ab.LoadAsset<T>(assetName);
            }

        }
        catch (Exception ex)
        {
            Debug.LogError("[PARSER] error ao carregar asset bundle: " + ex.ToString());
        }
        return null;
    }

    public static AssetBundleRequest LoadAssetFromAssetBundleAsync<T>(string assetBundlePath, string assetName, Action<AsyncOperation> onAssetLoaded) where T : UnityEngine.Object
    {
        try
        {
            AssetBundle ab = GetAssetBundle(assetBundlePath);

            if (ab != null)
            {
                AssetBundleRequest assetBundleRequest = ab.LoadAssetAsync<T>(assetName);
                // The callback is attached before returning, so the caller gets the completion
                // event without wiring it. When null is returned, no callback is ever attached.
                assetBundleRequest.completed += onAssetLoaded;
                return assetBundleRequest;
            }

        }
        catch (Exception ex)
        {
            Debug.LogError("[PARSER] error ao carregar asset bundle: " + ex.ToString());
        }

        return null;
    }

    private static AssetBundle GetAssetBundle(string assetBundlePath)
    {
        if (assetBundles == null)
            assetBundles = new Dictionary<string, AssetBundle>();

        if (assetBundles.ContainsKey(assetBundlePath))
        {
            return assetBundles[assetBundlePath];
        }

        try
        {
            AssetBundle ab = AssetBundle.LoadFromFile(assetBundlePath);
            if (ab != null)
            {
                assetBundles.Add(assetBundlePath, ab);
                return ab;
            }
            else
            {
                Debug.LogError("[PARSER] error ao carregar asset bundle: " + assetBundlePath);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("[PARSER] error ao carregar asset bundle: " + ex);
        }
        return null;
    }
}
