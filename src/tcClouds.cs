using System.Collections.Generic;
using UnityEngine;

public class tcClouds
{
    public static List<tcClouds> quads = new List<tcClouds>();

    public Vector3 pos;
    public float scale = 1;

    public tcClouds(float x, float y, float z)
    {
        pos = new Vector3(x, y, z);
        // Every instance adds itself to the shared static list; TurboClouds.GenerateTurboClouds clears it.
        quads.Add(this);
    }
}
