/*
 * Landing zone trigger for a Bus vehicle. Once armed by Initialize, it latches onto the first
 * collider that stays inside and counts time while the player's aircraft has more than one wheel
 * grounded. When the count reaches the required time, it attaches the aircraft, freezes its
 * physics and completes the mission module, just once.
 */
using UnityEngine;

public class FSVehicleLanding : MonoBehaviour
{
    float time;
    float counter;
    bool initialized;

    TGAircraft aircraft;

    Collider SavedCollider;

    public void Initialize(float time)
    {
        aircraft = GameManager.instance.aircraft;

        this.time = time;

        counter = 0;

        initialized = true;
    }

    void OnTriggerStay(Collider other)
    {
        if (!initialized) return;

        if (SavedCollider == null)
        {
            // Only this latched collider can advance or reset the timer, and it is released only
            // when it leaves.
            SavedCollider = other;
        }

        if (other != SavedCollider)
        {
            return;
        }

        // The count pauses, but does not reset, while fewer than two wheels touch the ground.
        // OnTriggerStay runs per physics step, so a time of 3 with a 0.02 step needs 150 grounded
        // steps.
        if (aircraft.instrumentsManager.GetWheelGroundedCount() > 1)
        {
            counter += Time.deltaTime;
            Debug.Log(counter);
        }

        if (counter >= time)
        {
            aircraft.aircraftTransform.SetParent(transform.parent);
            aircraft.aircraftRigidBody.isKinematic = true;
            Mission.Instance.OnModuleComplete(false, false);
            // Disarming here stops the module from being completed again on later steps.
            initialized = false;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (!initialized) return;

        if (other != SavedCollider) return;

        SavedCollider = null;
        // Leaving the zone starts the required time over.
        counter = 0;
    }
}
