/*
 * Drives one HUD highlight that is placed over a target RectTransform and revealed by growing its
 * child Image's fillAmount from 0 to 1, then hidden by running it back to 0. Every public method
 * is static and acts on the instance stored in Awake, so a live instance is needed and the last
 * one to wake wins. Show and ShowAt set position, rotation, scale and fill speed and start the
 * fill, Hide reverses it, and Update advances and clamps it. The special-control methods switch
 * specialControls entries by index, except that an accelerometer request under a joystick
 * controller moves the highlight onto the joystick instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDIndicator : MonoBehaviour
{

    /// <summary>
    /// Defines the objects on the HUD that will receive the indicator
    /// </summary>
    public enum HUDObjects
    {
        /// <summary>
        /// Values other than None index defaultConfigs through ShowAt(int), so the array entries
        /// must follow this order. None is -1, fails the bounds check and does nothing.
        /// </summary>
        None = -1,
        SliderThrottle = 0,
        SliderTrim,
        SliderFlap,
        SliderRudder,
        Header,
        TextAltimeter,
        TextRPM,
        Joystick
    }

    public enum SpecialControlDisplays
    {
        /// <summary>
        /// Values index specialControls the same way, and None falls outside the bounds check.
        /// </summary>
        None = -1,
        Accelerometer = 0,
    }

    [System.Serializable]
    public class ShowConfig
    {
        public RectTransform rectTransform;
        public float rotation;
        public float time = 0.5f;
        public Vector3 size = Vector3.one;
        public Vector2 offset = Vector2.zero;
    }

    [System.Serializable]
    public class SpecialControlDisplay
    {
        public GameObject gameObject;
    }

    [SerializeField]
    ShowConfig[] defaultConfigs;

    [SerializeField]
    SpecialControlDisplay[] specialControls;

    static HUDIndicator instance;

    Image image;

    Image specialDisplay;

    RectTransform rectTranform;

    /// <summary>
    /// elapsed is the current fill in 0..1. sign is +1 while showing, -1 while hiding and 0 when
    /// idle, and speed is fill per second, the reciprocal of the chosen time.
    /// </summary>
    float elapsed;

    float sign;

    float speed = 1;

    void Awake()
    {
        instance = this;
        image = GetComponentInChildren<Image>();
        rectTranform = GetComponent<RectTransform>();
    }


    void Start()
    {
        for (int i = 0; i < specialControls.Length; i++)
        {
            HideSpecialControl(i);
        }
    }

    void Update()
    {
        if (sign == 0f)
            return;

        float delta = Time.deltaTime;

        // With time 0.5, speed is 2, so at 60 fps each frame adds about 0.033, reaching 1 and
        // stopping after about 30 frames.
        elapsed += sign * speed * delta;
        if(elapsed <= 0f)
        {
            elapsed = 0f;
            sign = 0f;
        }
        else if(elapsed >= 1f)
        {
            elapsed = 1f;
            sign = 0f;
        }

        if(image != null)
        {
            image.fillAmount = elapsed;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public static void ShowSpecialControl(SpecialControlDisplays control)
    {
        if (control == SpecialControlDisplays.Accelerometer && GameManager.ControllerType == GameManager.ControllerTypes.Joystick)
        {
            ShowAt(HUDObjects.Joystick);
        } else
        {
            HUDIndicator.ShowSpecialControl((int)control);
        }
    }
    public static void ShowSpecialControl(int control)
    {
        if (control >= 0 && control < instance.specialControls.Length)
        {
            instance.specialControls[control].gameObject.SetActive(true);
        }
    }

    public static void HideSpecialControl(SpecialControlDisplays control)
    {
        if (control == SpecialControlDisplays.Accelerometer && GameManager.ControllerType == GameManager.ControllerTypes.Joystick)
        {
            Hide();
        }
        else
        {
            HUDIndicator.HideSpecialControl((int)control);
        }
    }

    public static void HideSpecialControl(int control)
    {
        if(control >= 0 && control < instance.specialControls.Length)
        {
            instance.specialControls[control].gameObject.SetActive(false);
        }
    }

    public static void Show(Vector2 position)
    {
        instance.rectTranform.anchoredPosition = position;
        instance.rectTranform.rotation = Quaternion.Euler(0, 0, 0);
        instance.rectTranform.localScale = Vector3.one;
        // This overload resets rotation and scale and uses a one-second fill.
        instance.speed = 1;
        instance.sign = 1;
    }

    public static void Show(Vector2 position, float time, float rotation, Vector3 size)
    {
        instance.rectTranform.anchoredPosition = position;
        instance.rectTranform.rotation = Quaternion.Euler(0, 0, rotation);
        instance.rectTranform.localScale = size;
        // A time of 0 makes speed infinite in float arithmetic, so the next frame with a nonzero
        // delta completes the fill.
        instance.speed = 1 / time;
        instance.sign = 1;
    }

    public static void ShowAt(RectTransform rectTransform, Vector2? offset = null)
    {
        Show(SwitchToRectTransform(rectTransform, instance.rectTranform) + (offset.HasValue ? offset.Value : Vector2.zero));
    }

    public static void ShowAt(RectTransform rectTransform, float time, float rotation, Vector3 size, Vector2? offset = null)
    {
        Show(SwitchToRectTransform(rectTransform, instance.rectTranform) + (offset.HasValue? offset.Value : Vector2.zero), time, rotation, size);
    }

    public static void ShowAt(HUDObjects target)
    {
        ShowAt((int)target);
    }

    public static void ShowAt(int index)
    {
        if(index >= 0 && index < instance.defaultConfigs.Length)
        {
            ShowConfig config = instance.defaultConfigs[index];
            ShowAt(config.rectTransform, config.time, config.rotation, config.size, config.offset);
        }
    }

    public static void Hide()
    {
        // Keeps the last speed set, so the fade-out runs at the same rate as the latest Show.
        instance.sign = -1;
    }

    public static void Hide(float time)
    {
        instance.speed = 1 / time;
        instance.sign = -1;
    }

    /// <summary>
    /// Returns the anchoredPosition that centres `to` on the centre of `from`, computed in screen
    /// space with a null camera.
    /// </summary>
    public static Vector2 SwitchToRectTransform(RectTransform from, RectTransform to)
    {
        Vector2 localPointFrom;
        // pivotFrom is the rect centre's offset from its pivot in local units, and it is added
        // directly to the pivot's screen point.
        Vector2 pivotFrom = new Vector2(from.rect.width * 0.5f + from.rect.xMin, from.rect.height * 0.5f + from.rect.yMin);
        Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(null, from.position);
        screenPoint += pivotFrom;
        Quaternion savedRotation = to.rotation;
        Vector3 savedScale = to.localScale;
        // Rotation and scale are cleared during the conversion so the indicator's current rotation
        // and scale don't skew the local point, then restored.
        to.rotation = Quaternion.identity;
        to.localScale = Vector3.one;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenPoint, null, out localPointFrom);
        Vector2 pivotTo = new Vector2(to.rect.width * 0.5f + to.rect.xMin, to.rect.height * 0.5f + to.rect.yMin);
        to.rotation = savedRotation;
        to.localScale = savedScale;
        // localPointFrom is measured from to's pivot, so subtracting to's centre offset gives how
        // far to's centre must move. Adding that to its current anchoredPosition yields the
        // target.
        return to.anchoredPosition + localPointFrom - pivotTo;
    }
}
