/*
 * Drives one camera from a settings object. UpdateSettings copies clip planes, field of view,
 * culling mask, parent and start pose onto the camera, and sets up a center object with a pivot
 * child as an orbit rig. Each LateUpdate with a target either orbits it through Follow or looks at
 * it, and may auto-zoom the field of view. Without a target, but with mouse look and a parent, the
 * camera turns relative to the parent. MouseLook writes the horizontal and vertical angles from
 * mouse or touch input, and Follow and LateUpdate read them. The cameraCanReset event reports when
 * the view has left its start angles.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class TGCamera : MonoBehaviour
{
    [SerializeField]
    public TGCameraSettings settings;
    public const float TARGET_DISTANCE_BASED_ON_AIRCRAFT_SIZE = 0f;
    protected GameObject camera_target_center;
    protected GameObject camera_target_pivot;

    [SerializeField]
    protected float horizontal_angle;
    [SerializeField]
    protected float vertical_angle;

    protected float mouseSpeed = 20f;


    protected float minDistance;
    protected float maxDistance;
    public float distance;

    // Auto Zooming
    private Vector3 fromPosition;
    private Vector3 toPosition;
    private Vector3 direction;

    private bool canReset;
    private bool alreadySentResetAction = false;
    public event System.Action<bool> cameraCanReset;

    // Collision
    private RaycastHit hit;

    /// <summary>
    /// Infinity marks start angles not yet set. ResetView copies them back only after
    /// UpdateSettings has set them to 0.
    /// </summary>
    private float horizontal_start_angle = Mathf.Infinity;
    private float vertical_start_angle = Mathf.Infinity;
    private float previous_vertical_angle = 0;

    /// <summary>
    /// Touch ownership across frames: touchOverUI means the current press began on UI and is
    /// ignored; touchOverGame means it began in the scene.
    /// </summary>
    private bool touchOverUI = false;
    private bool touchOverGame = false;

    // Settings
    public TGCameraSettings GetSettings()
    {
        return settings;
    }

    private void UpdateSettings(TGCameraSettings newSettings)
    {
        settings = newSettings;

        // Camera Settings
        if (settings.camera == null)
        {
            settings.camera = Camera.main;
        }

        // A zero clip plane means unset. Near falls back to the camera's value, floored at 0.01;
        // far takes the camera's value unless that is 0.01 or less, in which case it becomes 1000.
        if (settings.nearClipPlane.Equals(0f))
        {
            settings.nearClipPlane = settings.camera.nearClipPlane > 0.01f ? settings.camera.nearClipPlane : 0.01f;
        }

        if (settings.farClipPlane.Equals(0f))
        {
            settings.farClipPlane = settings.camera.farClipPlane > 0.01f ? settings.camera.farClipPlane : 1000f;
        }

        // Keeps the field of view within 0.01 to 80, so 120 becomes 80 and 0 becomes 0.01.
        if (settings.fieldOfView < 0.01f || settings.fieldOfView > 80f)
        {
            settings.fieldOfView = Mathf.Clamp(settings.fieldOfView, 0.01f, 80f);
        }

        settings.camera.fieldOfView = settings.fieldOfView;
        settings.camera.nearClipPlane = settings.nearClipPlane;
        settings.camera.farClipPlane = settings.farClipPlane;
        settings.camera.cullingMask = (int)settings.cullingMask;
        settings.camera.transform.SetParent(settings.parent);
        settings.camera.transform.localPosition = settings.startPosition;
        settings.camera.transform.localRotation = settings.startRotation;

        // The rig objects are looked up by name first, so cameras in one scene share a single
        // center and pivot. Both are created only when no center exists.
        if (camera_target_center == null)
        {
            camera_target_center = GameObject.Find("camera_target_center");
            camera_target_pivot = GameObject.Find("camera_target_pivot");

            if (camera_target_center == null)
            {
                camera_target_center = new GameObject("camera_target_center");
                camera_target_pivot = new GameObject("camera_target_pivot");
            }
        }

        camera_target_pivot.transform.SetParent(camera_target_center.transform);
        camera_target_pivot.transform.localPosition = settings.startPosition;
        camera_target_pivot.transform.localRotation = settings.startRotation;

        // Target
        if (settings.target)
        {
            minDistance = settings.targetSize;
            distance = settings.targetSize * 1.5f;
            maxDistance = settings.targetSize * 3f;

            settings.camera.transform.localPosition = camera_target_pivot.transform.localPosition;
            settings.camera.transform.localRotation = camera_target_pivot.transform.localRotation;
        }

        horizontal_start_angle = 0;
        vertical_start_angle = 0;
        previous_vertical_angle = 0;

        CameraCanReset(canReset);
    }

    // Mouse Control
    public void CameraCanReset(bool _canReset)
    {
        canReset = _canReset;
        if (cameraCanReset != null)
        {
            cameraCanReset(_canReset);
        }
    }

    public virtual void ResetView()
    {
        ResetView(settings);
    }
    /// <summary>
    /// Restores the start angles and clears both reset flags before reapplying settings, so the
    /// camera returns to its start pose and a new "can reset" event can be sent after the next
    /// move.
    /// </summary>
    public virtual void ResetView(TGCameraSettings newSettings)
    {
        if (horizontal_start_angle < Mathf.Infinity)
        {
            horizontal_angle = horizontal_start_angle;
        }

        if (vertical_start_angle < Mathf.Infinity)
        {
            vertical_angle = vertical_start_angle;
        }

        canReset = false;
        alreadySentResetAction = false;

        UpdateSettings(newSettings);
    }

    /// <summary>
    /// The first UpdateSettings sets the start angles to 0, so the ResetView that follows restores
    /// both angles to 0 and applies the settings again.
    /// </summary>
    public virtual void OnEnable()
    {
        UpdateSettings(settings);
        ResetView();
    }

    public virtual void Start()
    {

    }

    public virtual void  LateUpdate ()
    {
        if (settings.target)
        {
            if (settings.followTarget)
            {
                Follow();
            }
            else
            {
                settings.camera.transform.LookAt(settings.target);
            }

            if (settings.autoZoom)
            {
                AutoZoom();
            }
        }
        else if (settings.allowMouseLook && settings.camera.transform.parent != null)
        {
            MouseLook();
            // Free look adds the angles to the parent's Euler angles, so the camera pitches and
            // yaws relative to its parent.
            settings.camera.transform.eulerAngles = settings.camera.transform.parent.eulerAngles + new Vector3(vertical_angle, horizontal_angle, 0);
        }
    }

    protected void AutoZoom()
    {
        float fromFOV = 0f;
        float z = 1f;
        float smoothDampTime = 0.01f;

        // Picks a field of view that fits the target's size at the current distance,
        // atan(size/distance) in degrees clamped to 1 to 60; size 1 at distance 1 gives 45.
        // SmoothDamp eases the camera toward it.
        float currentDistance = (settings.target.position - settings.camera.transform.position).magnitude;
        float toFOV = Mathf.Clamp((Mathf.Atan2(settings.targetSize, currentDistance) * Mathf.Rad2Deg * z), 1f, 60f);
        float newFOV = Mathf.SmoothDamp(settings.camera.fieldOfView, toFOV, ref fromFOV, smoothDampTime);

        settings.camera.fieldOfView = Mathf.Clamp(newFOV, 0.1f, 80);
    }

    protected void Follow()
    {
        if (settings.allowMouseLook)
        {
            MouseLook();
        }

        // The pivot is placed distance units behind the center along its own forward axis. The
        // center is then moved to the target and turned to the current angles, and the pivot, as
        // its child, is carried along.
        camera_target_pivot.transform.position = camera_target_center.transform.position - camera_target_pivot.transform.forward * distance;
        camera_target_center.transform.position = settings.target.position;
        // Yaw adds the target's heading so the view turns with it; pitch adds the target's pitch
        // only when fixedHorizonRotation is set.
        camera_target_center.transform.eulerAngles = new Vector3((vertical_angle + (settings.fixedHorizonRotation ? settings.target.transform.eulerAngles.x : 0)), horizontal_angle + settings.target.transform.eulerAngles.y, 0);


        // Casts down from 500 units above the pivot against the ground layers, ignoring triggers.
        // A hit means ground lies above the pivot, so the pivot is raised onto it, a pitch
        // decrease from this frame's input is undone, and the center is turned again.
        if (Physics.Raycast(camera_target_pivot.transform.position + new Vector3(0, 500, 0), Vector3.down, out hit, 500, settings.groundLayer, QueryTriggerInteraction.Ignore))
        {
            camera_target_pivot.transform.position = hit.point;

            if (vertical_angle < previous_vertical_angle)
            {
                vertical_angle = previous_vertical_angle;
            }
            camera_target_center.transform.position = settings.target.position;
            camera_target_center.transform.eulerAngles = new Vector3((vertical_angle + (settings.fixedHorizonRotation ? settings.target.transform.eulerAngles.x : 0)), horizontal_angle + settings.target.transform.eulerAngles.y, 0);
        }

        settings.camera.transform.position = camera_target_pivot.transform.position;
        settings.camera.transform.rotation = camera_target_pivot.transform.rotation;
    }

    // Mouse Control
    protected void MouseLook()
    {
        if (settings.allowMouseLook && GetMouseButton0())
        {
            previous_vertical_angle = vertical_angle;

            // Turn speed scales with frame time and with targetSize, so larger targets orbit
            // faster for the same input.
            horizontal_angle += GetMouseAxis_X() * mouseSpeed * Time.deltaTime * settings.targetSize;
            vertical_angle -= GetMouseAxis_Y() * mouseSpeed * Time.deltaTime * settings.targetSize;

            // A limit of 0 means no clamp; a limit of 45 keeps the angle within -45 to 45.
            if (settings.maxHorizontalRotation != 0)
            {
                horizontal_angle = Mathf.Clamp(horizontal_angle, -settings.maxHorizontalRotation, settings.maxHorizontalRotation);
            }

            if (settings.maxVerticalRotation != 0)
            {
                vertical_angle = Mathf.Clamp(vertical_angle, -settings.maxVerticalRotation, settings.maxVerticalRotation);
            }
        }

        // Compares the angles against the start angles. The event is sent once per departure from
        // them, until ResetView clears alreadySentResetAction.
        canReset = (horizontal_start_angle != horizontal_angle) || (vertical_start_angle != vertical_angle);

        if (canReset)
        {
            if (!alreadySentResetAction)
            {
                alreadySentResetAction = true;
                CameraCanReset(canReset);
            }
        }

        // Manual zoom applies only while autoZoom is off: scroll or pinch shifts the orbit
        // distance, which is then clamped between its minimum and maximum.
        if (!settings.autoZoom)
        {
            distance -= GetMouseScrollDelta();
            distance = Mathf.Clamp(distance, minDistance, maxDistance);
        }
    }

    protected bool GetMouseButton0()
    {
        bool pressed = Input.GetMouseButton(0) || Input.touchCount > 0;

        // While a press that began in the scene is held, UI under the pointer is not checked, so
        // dragging across UI keeps turning the camera. A press that began on UI stays ignored
        // until release, because touchOverUI is cleared only after the check at the press test
        // passes.
        if (!touchOverGame)
        {
            if (EventSystem.current.IsPointerOverGameObject())
            {
                touchOverUI = true;
                return false;
            }

            if (Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
            {
                touchOverUI = true;
                return false;
            }
        }

        if (touchOverUI && pressed)
        {
            return false;
        }

        if (pressed)
        {
            touchOverGame = true;
        }
        else
        {
            touchOverGame = false;
        }

        touchOverUI = false;

        return pressed;
    }

    protected float GetMouseAxis_X()
    {
        if (touchOverUI)
            return 0;

        // A single touch reports its horizontal drag as a fraction of screen width times
        // mouseSpeed, so dragging 10% of the width gives 0.1 × 20 = 2.
        if (Input.touchCount == 1)
            return ((Input.touches[0].deltaPosition.x / Screen.width) * mouseSpeed);

        return Input.GetAxis("Mouse X");
    }

    protected float GetMouseAxis_Y()
    {
        if (touchOverUI)
            return 0;

        if (Input.touchCount == 1)
            return ((Input.touches[0].deltaPosition.y / Screen.height) * mouseSpeed);

        return Input.GetAxis("Mouse Y");
    }

    protected float GetMouseScrollDelta()
    {
        if (touchOverUI)
            return 0;

        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Negative when fingers move together, which raises distance and zooms out, as a wheel
            // turned back does.
            return -deltaMagnitudeDiff * Time.deltaTime;
        }

        return Input.mouseScrollDelta.y;
    }
}
