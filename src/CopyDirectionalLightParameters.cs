/*
 * Makes a shadowless destination light copy the source light's brightness every frame, scaled by
 * the grayscale of the source color.
 */
using UnityEngine;

public class CopyDirectionalLightParameters : MonoBehaviour {
    public Light sourceLight;
    public Light destLight;

    void Start() {
        // Switching the component off when either light is unassigned stops Update from ever
        // reading a null light.
        if (sourceLight == null || destLight == null) {
            enabled = false;
        }
        else {
            destLight.shadows = LightShadows.None;
        }
    }

    void Update() {
        destLight.intensity = sourceLight.intensity * sourceLight.color.grayscale;            
    }
}
