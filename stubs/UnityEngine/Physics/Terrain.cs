// Stand-in for UnityEngine's Terrain (plain): a component holding its basemapDistance; activeTerrains lists the
// enabled terrains of the scene. Its ground for physics is a TerrainCollider.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public float basemapDistance = 1000f;

        public static Terrain[] activeTerrains
        {
            get
            {
                List<Terrain> list = new List<Terrain>();
                foreach (Terrain t in Object.FindObjectsOfType<Terrain>())
                    if (t.enabled) list.Add(t);
                return list.ToArray();
            }
        }
    }
}
