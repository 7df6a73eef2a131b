// Stand-in for UnityEngine's Material (plain, in-process): a shader plus named properties kept in
// dictionaries (floats, textures, colours, texture scales), readable back through the Get* methods.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader shaderRef;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        Material() { }

        public Material(Shader shader)
        {
            shaderRef = shader;
            name = shader != null ? shader.name : "";
        }

        public Shader shader { get { return shaderRef; } }

        /// <summary>The "_Color" property (white until set).</summary>
        public Color color
        {
            get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
            set { colors["_Color"] = value; }
        }

        /// <summary>The tiling of "_MainTex" (one until set).</summary>
        public Vector2 mainTextureScale
        {
            get { Vector2 s; return scales.TryGetValue("_MainTex", out s) ? s : Vector2.one; }
            set { scales["_MainTex"] = value; }
        }

        public void SetFloat(string name, float value) { floats[name] = value; }

        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }

        /// <summary>The per-renderer copy Unity makes when a renderer's material is first read.</summary>
        internal Material CloneInstance()
        {
            Material m = new Material(shaderRef);
            m.name = name + " (Instance)";
            m.floats = new Dictionary<string, float>(floats);
            m.textures = new Dictionary<string, Texture>(textures);
            m.colors = new Dictionary<string, Color>(colors);
            m.scales = new Dictionary<string, Vector2>(scales);
            return m;
        }
    }
}
