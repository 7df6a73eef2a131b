/*
 * Holds inspector settings for city lights: a material, a spacing defaulting to 30, and two
 * colours.
 */
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteInEditMode]
public class CityLights : MonoBehaviour
{
    public Material omnidirectionalCityLightsMat;
    public float spacing = 30f;
    public Color amberColor;
    public Color whiteColor;
}
