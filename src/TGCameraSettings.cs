using UnityEngine;

/// <summary>
/// What TGCameraManager.AddCamera fills in for one view and TGCamera applies to the camera.
/// </summary>
[System.Serializable]
public class TGCameraSettings
{
    public string cameraName;
    public TGCameraType cameraType;
    public Camera camera;
    public Transform target;
    public Transform parent;
    public LayerMask cullingMask;
    public int groundLayer;
    public float fieldOfView;
    public float nearClipPlane;
    public float farClipPlane;
    public Vector3 startPosition;
    public Quaternion startRotation;
    public bool followTarget;
    public bool fixedHorizonRotation;
    public bool allowMouseLook;
    public float maxVerticalRotation;
    public float maxHorizontalRotation;
    public bool autoZoom;
    public float targetSize;
}
