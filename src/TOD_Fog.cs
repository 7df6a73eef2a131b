using UnityEngine;

public class TOD_Fog : MonoBehaviour {
    public TOD_Camera todCamera;      // Reference to the main TOD camera script.
    public ReflectionProbe _probe;    // Reference to the reflection probe component.
    public Material _material;        // Fog rendering material.

    // Camera view corner vectors.
    private Vector3 v_tl;
    private Vector3 v_tr;
    private Vector3 v_br;
    private Vector3 v_bl;
    private float v_s;

    // Cached camera components.
    public Camera cam;
    public Transform camtr;

    private float invDiff, tanHalfFov;
    private Vector3 toRight, toTop;        // Cached values.

    // Controls the method of depth calculation.
    // True: Use radial distance (better quality).
    // False: Use linear distance (better performance).
    public bool _useRadialDistance = true;

    void Start()
    {
        // Fog stays off after start, but the TOD camera is still refreshed. OnEnable refreshes
        // again whenever the fog is re-enabled.
        this.enabled = false;
        this.UpdateComponents();
    }

    void OnEnable()
    {
        UpdateComponents();
    }

    public void UpdateComponents()
    {
        // Find cameras.
        if (todCamera == null)
        {
            todCamera = GameObject.FindObjectOfType<TOD_Camera>();
        }

        // Update cameras.
        if (todCamera != null)
        {
            todCamera.UpdateComponents();
        }
    }
}
