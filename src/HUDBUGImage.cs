using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component with empty methods; attaching it has no effect.
/// </summary>
public class HUDBUGImage : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
