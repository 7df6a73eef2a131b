// Stand-in for UnityEngine's RenderSettings (plain, in-process): the sun is the light set by the host, or
// else (as Unity does) the brightest enabled directional light of the active scene objects.
namespace UnityEngine
{
    public static class RenderSettings
    {
        static Light sunSet;

        public static Light sun
        {
            get
            {
                if (sunSet != null) return sunSet;
                Light best = null;
                foreach (GameObject go in EngineLoop.AllGameObjects)
                {
                    if (go == null || !go.activeInHierarchy) continue;
                    Light l = go.GetComponent<Light>();
                    if (l != null && l.enabled && l.type == LightType.Directional && (best == null || l.intensity > best.intensity))
                        best = l;
                }
                return best;
            }
            set { sunSet = value; }
        }
    }
}
