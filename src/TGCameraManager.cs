/*
 * Holds camera controllers and re-raises their "can reset" events through its own event. Cameras
 * come from the inspector or from AddCamera, which builds a settings object, adds the matching
 * controller component to this object and appends it disabled. SetCameraActive enables one camera
 * by index, or steps from the enabled one to the next. DisableCameraController and
 * EnableCameraController remember and restore which camera was on.
 */
using UnityEngine;

public class TGCameraManager : MonoBehaviour
{
    [SerializeField]
    public TGCamera[] cameras;

    /// <summary> The side a camera change comes from. </summary>
    public enum TransitionDirection { LEFT, RIGHT }

    /// <summary>
    /// Index that EnableCameraController re-enables; DisableCameraController sets it, and it is 0
    /// until then.
    /// </summary>
    private int lastCameraIndex = 0;

    public event System.Action<bool> cameraCanReset;

    private void Start()
    {
        SetCameraActive(0);
    }

    private void CameraCanReset(bool canReset)
    {
        if (cameraCanReset != null)
        {
            cameraCanReset(canReset);
        }
    }

    public string[] GetCameraNames()
    {
        System.Collections.Generic.List<string> cameraNames = new System.Collections.Generic.List<string>();

        for (int i = 0; i < cameras.Length; i++)
        {
            cameraNames.Add(cameras[i].settings.cameraName);
        }

        return cameraNames.ToArray();
    }

    public int GetCameraActive()
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].enabled)
            {
                return i;
            }
        }

        return -1;
    }

    public TGCamera SetCameraActive(int index = -1)
    {
        // A valid index turns every camera off, then turns that one on. With -1 or an index past
        // the end, it steps from the first enabled camera to the next, wrapping from the last to
        // 0. If no camera is enabled, nothing changes and null is returned.
        if (index != -1 && index < cameras.Length)
        {

            // Turn off all cameras
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].enabled = false;
            }

            // Turn on our camera
            cameras[index].enabled = true;
            return cameras[index];
        }
        else
        {

            // Find the active camera
            for (int i = 0; i < cameras.Length; i++)
            {
                if (cameras[i].enabled)
                {
                    cameras[i].enabled = false;
                    cameras[(i + 1) % cameras.Length].enabled = true;
                    return cameras[(i + 1) % cameras.Length];
                }
            }
        }

        return null;
    }

    public void EnableCameraController()
    {
        SetCameraActive(lastCameraIndex);
    }

    public void DisableCameraController()
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].enabled)
            {
                // Keeps the last enabled camera in array order while turning all of them off, so
                // re-enabling restores it.
                lastCameraIndex = i;
            }

            cameras[i].enabled = false;
        }
    }

    public void ResetCameraView()
    {
        for (int i = 0; i < cameras.Length; i++)
        {
            if (cameras[i].enabled)
            {
                cameras[i].ResetView();
                break;
            }
        }
    }

    /// <summary>
    /// Builds settings from the arguments. A null name becomes the camera type's name, and
    /// followTarget needs a target. autoZoom is on only when fieldOfView is 0 or less and a target
    /// exists. A targetSize of 0 or less with a target is measured from the target's renderers.
    /// </summary>
    public TGCamera AddCamera(
        LayerMask cullingMask = new LayerMask(),
        float maxVerticalRotation = 0.0f,
        float maxHorizontalRotation = 0.0f,
        int groundLayer = 0,
        string cameraName = null,
        float targetSize = 0,
        Quaternion startRotation = new Quaternion(),
        Vector3 startPosition = new Vector3(),
        TGCameraType cameraType = TGCameraType.DEFAULT,
        bool followTarget = false,
        bool allowMouseLook = false,
        bool fixedHorizonRotation = false,
        float fieldOfView = 60f,
        float nearClipPlane = 0f,
        float farClipPlane = 0f,
        Transform target = null,
        Transform parent = null,
        Camera camera = null
    )
    {

        // cria Settings para inserir a nova camera
        TGCameraSettings settings = new TGCameraSettings
        {
            cameraName = cameraName == null ? cameraType.ToString() : cameraName,
            fieldOfView = fieldOfView,
            nearClipPlane = nearClipPlane,
            farClipPlane = farClipPlane,
            cullingMask = cullingMask,

            target = target,
            camera = camera,
            cameraType = cameraType,
            followTarget = target != null ? followTarget : false,
            fixedHorizonRotation = fixedHorizonRotation,
            startPosition = startPosition,
            startRotation = startRotation,
            parent = parent,
            groundLayer = groundLayer,
            allowMouseLook = allowMouseLook,
            maxVerticalRotation = maxVerticalRotation,
            maxHorizontalRotation = maxHorizontalRotation,
            autoZoom = fieldOfView <= 0 && target != null,
            targetSize = target != null && targetSize <= 0f ? GetAllMeshSizeMagnitude(target) : targetSize,
        };

        TGCamera camCtrl = null;
        switch (settings.cameraType)
        {
            case TGCameraType.CINEMATIC:
                camCtrl = gameObject.AddComponent<TGCameraCinematic>();
                break;
            default:
                camCtrl = gameObject.AddComponent<TGCamera>();
                break;
        }

        // ResetView applies the new settings to the camera and the rig immediately.
        camCtrl.ResetView(settings);

        // Create or resize array
        if (cameras == null)
        {
            cameras = new TGCamera[0];
        }
        System.Array.Resize(ref cameras, cameras.Length + 1);

        // Added disabled, so the controller runs only once it is chosen through SetCameraActive or
        // EnableCameraController.
        camCtrl.enabled = false;

        cameras[cameras.Length - 1] = camCtrl;
        // The manager's cameraCanReset event re-raises this camera's reset events.
        camCtrl.cameraCanReset += CameraCanReset;
        return camCtrl;
    }

    private float GetAllMeshSizeMagnitude(Transform target)
    {
        // Combines the bounds of all renderers under the target's root, skipping trail and
        // particle renderers, and returns the largest half-extent; a 10×2×4 box gives 5. With no
        // counted renderers, the bounds stay empty and 0 is returned.
        Renderer[] renderers = target.root.GetComponentsInChildren<Renderer>();
        Bounds bounds = new Bounds();

        bool initialized = false;

        foreach (Renderer child in renderers)
        {
            if (!(child is TrailRenderer) && !(child is ParticleSystemRenderer))
            {
                if (!initialized)
                {
                    initialized = true;
                    bounds = child.bounds;
                }
                else
                {
                    bounds.Encapsulate(child.bounds);
                }
            }
        }

        return Mathf.Max(bounds.extents.x, Mathf.Max(bounds.extents.y, bounds.extents.z));
    }

}
