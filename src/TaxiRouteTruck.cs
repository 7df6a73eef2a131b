/*
 * Holds per-truck state that AirportLifeManager reads and writes: edge indexes, travel direction,
 * target points and approach distance. A timed sleep sets when Awoken turns true.
 */
using UnityEngine;

public class TaxiRouteTruck : MonoBehaviour
{
    public bool active;

    /// <summary>
    /// Hides Component.transform and stays null until Init runs; AirportLifeManager calls Init when
    /// it first gathers trucks.
    /// </summary>
    new public Transform transform;
    public float speed = 10f;
    /// <summary>
    /// 1 means heading toward the current edge's end, -1 toward its start.
    /// </summary>
    public int direction = 1;

    public int nextDirection = 1;

    public Vector3 finalDestination;
    public Vector3 currentDestination, nextDestination;
    public Quaternion currentHeading, nextHeading;
    public float curveHarshness;
    public float curveTime, curveElapsed;
    
    public float approachDistance = 5f;
    private float normalizedApproachDistance = 5f;

    public Vector3 parking;

    public int currentEdge;
    public float lastDistance;

    public int nextEdge;
    public int edgeCount;

    public bool hasNextDestination;



    public float ApproachDistance {
        get {
            // Without a next destination, the private value of 5 applies regardless of what is set
            // for approachDistance.
            return hasNextDestination ? approachDistance : normalizedApproachDistance;
        }
    }

    private float wakeUpTime = 0;
    public bool Awoken {
        get {
            // Turns true once the level has run past the time set by Sleep; with no Sleep call it
            // is true after the first moment of the level.
            return wakeUpTime < Time.timeSinceLevelLoad;
        }
    }

    private void Update() {
        Debug.DrawLine(transform.position + Vector3.up * 100f, transform.position + Vector3.up * 100f + transform.forward * 20f, Color.blue, 0.1f);
        Debug.DrawLine(transform.position + Vector3.up * 100f, transform.position + Vector3.up * 100f + transform.up * 20f, Color.green, 0.1f);
    }

    public void Init() {
        transform = GetComponent<Transform>();
    }

    public void Sleep(float seconds) {
        wakeUpTime = Time.timeSinceLevelLoad + seconds;
    }
}
