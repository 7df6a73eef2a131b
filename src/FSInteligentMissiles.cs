/*
 * Homing missile that locks onto the active enemy group's nearest target when it starts and flies
 * to it in terrain-local space over a time fixed from the starting distance. Without a target it
 * flies straight ahead. It removes itself after ten seconds, or earlier when its trigger touches
 * an FSWayPointFollow.
 */
using UnityEngine;

public class FSInteligentMissiles : MonoBehaviour
{
    Transform MyTransform;

    public GameObject Explosion;

    private EnemyGroupModule enemyGroupModule;
    Transform targetTransform;
    private bool targetFound;

    private Vector3 SpawnedPosition;

    private const float Speed = 500f;
    float FlightTime;
    float ElapsedTime;

    void Start()
    {
        MyTransform = GetComponent<Transform>();
        SpawnedPosition = MyTransform.localPosition;

        enemyGroupModule = Mission.Instance.GetActiveEnemyGroup();

        if (enemyGroupModule != null && enemyGroupModule.NearestTarget != null)
        {
            targetTransform = enemyGroupModule.NearestTarget;
            // Both ends are in terrain-local space, so a distance of 1000 at 500 units per second
            // gives a two-second flight.
            FlightTime = Vector3.Distance(SpawnedPosition, GameManager.TerrainTransform.InverseTransformPoint(targetTransform.position)) / Speed;
            targetFound = true;
        }
        Destroy(gameObject, 10f);
    }

    void Update()
    {
        if (targetFound)
        {
            ElapsedTime += Time.deltaTime;
            // The end point is the target's current position, so the missile follows a moving
            // target. Lerp clamps the fraction at 1, so it sits on the target once the flight time
            // is used up.
            MyTransform.localPosition = Vector3.Lerp(SpawnedPosition, GameManager.TerrainTransform.InverseTransformPoint(targetTransform.position), ElapsedTime / FlightTime);

            MyTransform.LookAt(targetTransform.position);
        }
        else
        {
            // The step is 10 units per frame, so the speed depends on frame rate.
            MyTransform.Translate(Vector3.forward * 10f, Space.Self);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        FSWayPointFollow enemy = other.GetComponent<FSWayPointFollow>();

        if (enemy)
        {
            // This counts as one hit, and the enemy is only destroyed once its life count is
            // reached.
            enemy.DestroyThis();

            // Reparenting to the terrain first keeps the explosion out of the missile's hierarchy,
            // which the next Destroy removes.
            Explosion.transform.SetParent(GameManager.TerrainTransform);
            Explosion.SetActive(true);
            Destroy(gameObject);
        }
    }
}
