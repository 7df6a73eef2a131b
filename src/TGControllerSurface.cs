/// <summary>
/// The controls an input can drive. The values index TGInputManager.controllerMap, so their order
/// matches that array.
/// </summary>
public enum TGControllerSurface
{
    ELEVATOR = 0,
    RUDDER,
    AILERON,
    THROTTLE,
    REVERSER,
    WHEEL_BRAKE,
    ELEVATOR_TRIM,
    PUSH_BACK,
    LANDING_GEAR,
    FLAP_OPEN,
    FLAP_CLOSE,
    LIGHTS_SWITCH,
    SPOILER_SWITCH,
    DOORS_SWITCH,
    SWITCH_ENGINES,
    CAMERA_CHANGE = 15
}
