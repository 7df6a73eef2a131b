/*
 * Holds a placement as altitude, azimuth, distance and size. A private helper returns the nearest
 * component of a given type on this object or its ancestors.
 */
using UnityEngine;

public class TOD_Billboard : MonoBehaviour {

    public float Altitude;
    public float Azimuth;

    public float Distance = 1.0f;
    public float Size = 1.0f;

    private T GetComponentInParents<T>() where T : Component
    {
        Transform t = this.transform;

        T c = t.GetComponent<T>();
        // Stops at the first object that has the component, and returns null if the root is passed
        // without a match.
        while (c == null && t.parent != null)
        {
            t = t.parent;
            c = t.GetComponent<T>();
        }
        return c;
    }
}
