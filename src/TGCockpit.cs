/*
 * Drives the cockpit Animator from the aircraft's current inputs and part states on each
 * UpdateCustom call. StartCustom must run first: it stores the aircraft and picks the first flap,
 * landing gear and spoiler as the parts whose levers are shown. It also fetches the Animator on
 * this GameObject.
 */
using UnityEngine;

public class TGCockpit : MonoBehaviour
{

    public Animator myAnimation;
    public TGFlap flap;
    public TGLandingGear gear;
    public TGSpoiler spoiler;
    public Transform pivot;

    public TGAircraft aircraft;

    public void StartCustom(TGAircraft aircraft)
    {
        this.aircraft = aircraft;

        // If an array is null or empty, the field keeps whatever it already held, possibly null,
        // which UpdateCustom checks for.
        if (this.aircraft.flaps != null && this.aircraft.flaps.Length > 0)
        {
            flap = this.aircraft.flaps[0];
        }

        if (this.aircraft.landingGears != null && this.aircraft.landingGears.Length > 0)
        {
            gear = this.aircraft.landingGears[0];
        }

        if (this.aircraft.spoilers != null && this.aircraft.spoilers.Length > 0)
        {
            spoiler = this.aircraft.spoilers[0];
        }

        myAnimation = GetComponent<Animator>();
    }

    public void UpdateCustom()
    {
        // Aileron and elevator inputs in -1..1 are remapped to the 0..1 animation range: -1 gives
        // 0, 0 gives 0.5 and 1 gives 1.
        myAnimation.SetFloat("joystick_aileron", (aircraft.inputManager.GetInput(TGControllerSurface.AILERON) / 2f) + 0.5f);
        myAnimation.SetFloat("joystick_elevator", (aircraft.inputManager.GetInput(TGControllerSurface.ELEVATOR) / 2f) + 0.5f);
        myAnimation.SetFloat("lever_throttle", aircraft.inputManager.GetInput(TGControllerSurface.THROTTLE));
        myAnimation.SetFloat("lever_reverse", aircraft.inputManager.GetInput(TGControllerSurface.REVERSER));
        myAnimation.SetFloat("engine_reverse", aircraft.inputManager.GetInput(TGControllerSurface.REVERSER));
        if (gear != null)
        {
            // closeState true maps to lever position 0; otherwise the lever shows 1.
            myAnimation.SetFloat("lever_gear", gear.closeState ? 0.0f : 1.0f);
        }
        if (flap != null)
        {
            myAnimation.SetFloat("lever_flaps", flap.normalizedAnimationPosition);
            myAnimation.SetFloat("flaps", flap.normalizedAnimationPosition);
        }
        // Doors are read from the aircraft on every frame rather than cached in StartCustom.
        if (aircraft.doors != null)
        {
            myAnimation.SetFloat("lever_doors", aircraft.doors.normalizedAnimationPosition);
            myAnimation.SetFloat("doors", aircraft.doors.normalizedAnimationPosition);
        }
        if (spoiler != null)
        {
            myAnimation.SetFloat("lever_spoiler", spoiler.normalizedAnimationPosition);
        }
    }
}
