// Stand-in for UnityEngine's Resources (plain, in-process): prefabs are the ones the host registered by path
// (EngineLoop.RegisterPrefab, built once on first load); other assets (TextAsset, Material, Texture2D, Sprite, Mesh,
// AudioClip, Shader...) are blank placeholders named as asked, one per path and type; an unknown prefab is null, as in
// Unity. Paths are matched without regard to case.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        internal static Object Load(string path, Type type)
        {
            if (path == null) return null;
            GameObject prefab = EngineLoop.GetPrefab(path);
            if ((object)prefab != null)
            {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            return Placeholder(path, type, () => (Object)Activator.CreateInstance(type, true));
        }

        static Object Placeholder(string path, Type type, Func<Object> make)
        {
            string key = type.FullName + "|" + path;
            Object o;
            if (EngineLoop.s_Placeholders.TryGetValue(key, out o) && o) return o;
            o = make();
            o.name = path.Substring(path.LastIndexOf('/') + 1);
            EngineLoop.s_Placeholders[key] = o;
            return o;
        }

        /// <summary>The registered prefabs (and texts) at path or in the folder path, of type T.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string folder = path.TrimEnd('/') + "/";
            foreach (string p in EngineLoop.RegisteredPaths())
            {
                if (!p.Equals(path, StringComparison.OrdinalIgnoreCase) && !p.StartsWith(folder, StringComparison.OrdinalIgnoreCase)) continue;
                T t = Load(p, typeof(T)) as T;
                if (t != null) list.Add(t);
            }
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(path, typeof(T)); }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.CompleteNextFrame();
            return op;
        }

        /// <summary>Scene objects (inactive ones too) and loaded prefab assets of the type.</summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return EngineLoop.ToTypedArray(type, EngineLoop.FindAll(type, true, true));
        }
    }
}
