// Stand-in for UnityEngine's AssetBundle (plain, in-process): any non-empty path opens a bundle of blank
// art named by path; LoadAsset gives a blank asset of the asked type named as asked (the same object for
// the same name and type while the bundle is loaded; null for GameObjects and components, which bundles
// here do not hold). As in Unity, a path already open cannot be opened again until it is unloaded, and
// Unload(true) destroys what was loaded from the bundle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> open = new Dictionary<string, AssetBundle>();

        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        string path;

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            if (open.ContainsKey(path))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            AssetBundle ab = new AssetBundle { path = path, name = path };
            open[path] = ab;
            return ab;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle ab in new List<AssetBundle>(open.Values)) ab.Unload(unloadAllObjects);
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        Object LoadAsset(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("The input asset name cannot be null or empty.");
            if (!open.ContainsKey(path) || open[path] != this)
                throw new InvalidOperationException("The AssetBundle '" + path + "' has been unloaded.");
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return null;
            string key = type.FullName + "|" + name;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset != null) return asset;
            asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            loaded[key] = asset;
            return asset;
        }

        /// <summary>Completes at the start of the next frame.</summary>
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return new AssetBundleRequest(LoadAsset(name, typeof(T)));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            AssetBundle current;
            if (path != null && open.TryGetValue(path, out current) && current == this) open.Remove(path);
            if (unloadAllLoadedObjects)
                foreach (Object asset in loaded.Values) DestroyImmediate(asset);
            loaded.Clear();
        }
    }
}
