/*
 * Supplies propeller wash to other code: the source engine's thrust vector, or zero when no engine
 * is assigned.
 */
using UnityEngine;

public class TGPropWash : MonoBehaviour
{
    public bool[] AffectedSections;
    public float PropWashStrength = 0.01f;
    public TGEngine PropWashSource;

    public Vector3 GetPropWash()
    {
        var propWash = Vector3.zero;
        if (null != PropWashSource)
            propWash = PropWashSource.Thrust;
        return propWash;
    }
}
