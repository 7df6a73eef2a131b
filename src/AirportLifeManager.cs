/*
 * Drives trucks around a graph of straight road edges. While no trucks are held, Update gathers
 * every TaxiRouteTruck in the scene and places each one on a random edge with InitCar. Each frame
 * MoveCar pushes each truck forward until it is within its approach distance of its target.
 * CalculateNextDestination then picks a random linked edge and turns the truck onto it.
 * CalculatePath and EvaluateEdge use the same links to fill each edge's values with path distances
 * from a point, and edges and truck targets shift together when the world offset changes.
 */
using UnityEngine;

public class AirportLifeManager : MonoBehaviour {

    public TaxiRouteTruck[] cars;
    public TaxiRoutingEdge[] edges;
    public TruckParking[] truckParkings;
    public TruckDestination[] truckDestinations;
    public StartPoint[] startPoints;


    /// <summary>
    /// One straight road segment: front lists the edges reachable from end, behind those reachable
    /// from start, and values[0] and values[1] hold the path distance to start and to end as
    /// written by CalculatePath and EvaluateEdge.
    /// </summary>
    [System.Serializable]
    public class TaxiRoutingEdge {
        public Vector3 start;
        public Vector3 end;
        public NextEdgeInfo[] behind;
        public NextEdgeInfo[] front;

        public float[] values = new float[2];
    }

    /// <summary>
    /// A link to edges[index]. In a front list, direction 1 means the next edge is driven from
    /// start to end; in a behind list the sign is reversed, so -1 means start to end, and both
    /// CalculateNextDestination and CalculatePath read it that way.
    /// </summary>
    [System.Serializable]
    public class NextEdgeInfo {
        public int index;
        public int direction;
    }

    [System.Serializable]
    public class TruckParking {
        public Vector3 position;
        public float heading;
    }

    [System.Serializable]
    public class TruckDestination {
        public Vector3 position;
        public float heading;
    }

    [System.Serializable]
    public class StartPoint {
        public Vector3 position;
        public float heading;
    }

    public delegate float distanceMethod(Vector3 p1, Vector3 p2);
    static distanceMethod dx;
    /// <summary>
    /// Metric used by the path and projection code, defaulting to straight-line distance; MoveCar
    /// calls Vector3.Distance directly and does not use it.
    /// </summary>
    public distanceMethod Distance = Vector3.Distance;

    private void Start() {
        DebugMe(120f);
        // OnDestroy removes the handler again so the event stops calling into a destroyed
        // component.
        GameManager.OnWorldOffsetChanged += OnWorldOffsetChanged;
    }

    /// <summary>
    /// Moves the stored edges and the cars' destinations with the city when the world recentres.
    /// </summary>
    public void OnWorldOffsetChanged(Vector3 offset) {
        // Only the change since the previous offset is applied, because stored positions already
        // include earlier shifts; previous (1000,0,0) and new (1500,0,0) move everything by
        // (500,0,0).
        Vector3 shift = offset - GameManager.PrevWorldOffset;
        for (int i = 0; i < edges.Length; i++) {
            edges[i].start += shift;
            edges[i].end += shift;
        }
        for (int i = 0; cars != null && i < cars.Length; i++) {
            cars[i].currentDestination += shift;
        }
    }

    private void OnDestroy() {
        GameManager.OnWorldOffsetChanged -= OnWorldOffsetChanged;
    }

    private void Update() {
        // The scene is searched only while no trucks are held, so trucks added after the first
        // successful search are never picked up.
        if (cars == null || cars.Length == 0) {
            cars = FindObjectsOfType<TaxiRouteTruck>();

            if (cars != null && cars.Length > 0) {
                for (int i = 0; i < cars.Length; i++) {
                    // Init has to run first because it fills the truck's transform field, which
                    // InitCar writes to.
                    cars[i].Init();
                    InitCar(cars[i]);
                }
            }
            else {
                return;
            }
        }
        for (int i = 0; i < cars.Length; i++) {
            MoveCar(cars[i]);
        }
    }

    public void MoveCar(TaxiRouteTruck car) {
        if (car.active) {
            float distance = Vector3.Distance(car.transform.position, car.currentDestination);
            // On arrival the truck is snapped and re-aimed; otherwise it keeps moving along the
            // forward vector that InitCar or CalculateNextDestination last set.
            if (distance <= car.ApproachDistance) {
                CalculateNextDestination(car);
            }
            else {
                Debug.DrawLine(car.transform.position + Vector3.up * 100f, edges[car.currentEdge].start + Vector3.up * 100f, Color.blue);
                car.transform.position = car.transform.position + car.transform.forward * car.speed * Time.deltaTime;
            }
        }
        else {
            // InitCar leaves a truck inactive when it finds no usable edge, so placement is
            // retried every frame.
            InitCar(car);
        }
    }

    public void CalculateNextDestination(TaxiRouteTruck car) {
        // direction 1 means the truck was heading for the edge's end, so the front links apply;
        // otherwise it was heading for start and the behind links apply.
        if (car.direction == 1) {
            if (edges[car.currentEdge].front.Length > 0) {
                int index = Random.Range(0, edges[car.currentEdge].front.Length);
                car.nextEdge = edges[car.currentEdge].front[index].index;
                car.nextDirection = edges[car.currentEdge].front[index].direction;

                // Snapping to the reached end keeps frame-by-frame drift from building up across
                // edges.
                car.transform.position = edges[car.currentEdge].end;
                car.transform.rotation = Quaternion.LookRotation((edges[car.nextEdge].end - edges[car.nextEdge].start) * car.nextDirection);
                car.currentDestination = car.nextDirection == 1 ? edges[car.nextEdge].end : edges[car.nextEdge].start;

                car.currentEdge = car.nextEdge;
                car.direction = car.nextDirection;
            }
            else {
                // With no front link the truck turns around on the same edge and heads back to its
                // start without snapping its position.
                car.nextDirection = -1;
                car.nextEdge = car.currentEdge;
                car.transform.rotation = Quaternion.LookRotation((edges[car.nextEdge].end - edges[car.nextEdge].start) * car.nextDirection);
                car.currentDestination = car.nextDirection == 1 ? edges[car.nextEdge].end : edges[car.nextEdge].start;

                car.currentEdge = car.nextEdge;
                car.direction = car.nextDirection;
            }
        }
        else {
            if (edges[car.currentEdge].behind.Length > 0) {
                int index = Random.Range(0, edges[car.currentEdge].behind.Length);
                car.nextEdge = edges[car.currentEdge].behind[index].index;
                car.nextDirection = edges[car.currentEdge].behind[index].direction;

                car.transform.position = edges[car.currentEdge].start;
                // The extra -1 undoes the reversed sign of behind links: a link {index 7,
                // direction -1} aims the truck from edges[7].start toward edges[7].end, targets
                // edges[7].end and sets direction to 1.
                car.transform.rotation = Quaternion.LookRotation((edges[car.nextEdge].end - edges[car.nextEdge].start) * car.nextDirection * -1);
                car.currentDestination = -car.nextDirection == 1 ? edges[car.nextEdge].end : edges[car.nextEdge].start;

                car.currentEdge = car.nextEdge;
                car.direction = -car.nextDirection;
            }
            else {
                car.nextDirection = 1;
                car.nextEdge = car.currentEdge;
                car.transform.rotation = Quaternion.LookRotation((edges[car.nextEdge].end - edges[car.nextEdge].start) * car.nextDirection);
                car.currentDestination = car.nextDirection == 1 ? edges[car.nextEdge].end : edges[car.nextEdge].start;

                car.currentEdge = car.nextEdge;
                car.direction = car.nextDirection;
            }
        }

        car.lastDistance = float.MaxValue;
        Debug.DrawLine(car.transform.position + Vector3.up * 100f, car.currentDestination + Vector3.up * 100f, Color.red, 30f);


    }

    /// <summary>
    /// Seeds the nearest edge within 100 units and spreads costs outward through the links. Edges
    /// that cannot be reached keep float.MaxValue, and every edge keeps it when none lies within
    /// 100 units.
    /// </summary>
    public void CalculatePath(Vector3 position) {
        // reset path distances to a big number
        for (int i = 0; i < edges.Length; i++) {
            edges[i].values[0] = float.MaxValue;
            edges[i].values[1] = float.MaxValue;
        }
        // find closest edge
        int closestEdge;
        Vector3 closestPoint;
        closestEdge = FindBestEdge(100f, position, out closestPoint);
        if (closestEdge == -1) {
            return;
        }


        // Example: on a 100-long edge whose nearest point is 30 from start, values become 30 and
        // 70; a front link with direction 1 to a 50-long edge then gives that edge 70 at start and
        // 120 at end.
        edges[closestEdge].values[0] = Distance(edges[closestEdge].start, closestPoint);
        edges[closestEdge].values[1] = Distance(edges[closestEdge].end, closestPoint);

        // recursively calculate path; a link's direction tells which end of the next edge is entered
        for (int i = 0; i < edges[closestEdge].front.Length; i++) {
            EvaluateEdge(edges[closestEdge].front[i].index, edges[closestEdge].values[1], edges[closestEdge].front[i].direction == 1);
        }
        for (int i = 0; i < edges[closestEdge].behind.Length; i++) {
            EvaluateEdge(edges[closestEdge].behind[i].index, edges[closestEdge].values[0], edges[closestEdge].behind[i].direction == -1);
        }

    }

    /// <summary>
    /// forward means the edge is entered at start, so end costs the edge length more; otherwise it
    /// is entered at end. A value only changes, and only spreads to the links at that end, when the
    /// new cost is lower, so the recursion ends once nothing improves.
    /// </summary>
    public void EvaluateEdge(int edge, float currentValue, bool forward) {
        float start;
        float end;

        if (forward) {
            start = currentValue;
            end = currentValue + Distance(edges[edge].start, edges[edge].end);
        }
        else {
            start = currentValue + Distance(edges[edge].start, edges[edge].end);
            end = currentValue;
        }
        if (start < edges[edge].values[0]) {
            edges[edge].values[0] = start;
            for (int i = 0; i < edges[edge].behind.Length; i++) {
                EvaluateEdge(edges[edge].behind[i].index, start, edges[edge].behind[i].direction == -1);
            }
        }
        if (end < edges[edge].values[1]) {
            edges[edge].values[1] = end;
            for (int i = 0; i < edges[edge].front.Length; i++) {
                EvaluateEdge(edges[edge].front[i].index, end, edges[edge].front[i].direction == 1);
            }
        }

    }

    public void ChangeFinalDestination(TaxiRouteTruck car) {
        car.finalDestination = truckDestinations[Random.Range(0, truckDestinations.Length)].position;

        Debug.DrawLine(car.transform.position + Vector3.up * 100f, car.finalDestination + Vector3.up * 100f, Color.red, 20f);
    }

    /// <summary>
    /// Tries up to five random edges for one with links at both ends and puts the truck at its
    /// start facing end. It returns whenever the loop ran five times, even if the fifth pick was
    /// usable, and active is then not set.
    /// </summary>
    public void InitCar(TaxiRouteTruck car) {
        int i = 0;
        int index = -1;
        do {
            index = Random.Range(0, edges.Length);
            i++;
        } while (i < 5 && (edges[index].front.Length == 0 || edges[index].behind.Length == 0));
        if (i == 5) {
            return;
        }

        if (index != -1) {
            car.transform.position = edges[index].start;
            car.transform.rotation = Quaternion.LookRotation(edges[index].end - edges[index].start);
            car.currentEdge = index;
            car.nextEdge = index;
            car.currentDestination = edges[index].end;
            car.lastDistance = float.MaxValue;
            car.active = true;
        }
    }

    /// <summary>
    /// Computes t = dot(position - origin, direction) / |direction|^2 and returns origin +
    /// direction * t, the perpendicular foot on the infinite line; direction need not be
    /// normalised.
    /// </summary>
    public Vector3 ProjectOnLine(Vector3 position, Vector3 direction, Vector3 origin) {
        float dot = (-origin.x * direction.x + position.x * direction.x + -origin.y * direction.y + position.y * direction.y + -origin.z * direction.z + position.z * direction.z) / (direction.x * direction.x + direction.y * direction.y + direction.z * direction.z);
        return origin + direction * dot;
    }

    /// <summary>
    /// A projection farther than the segment length from either end lies outside the segment, so
    /// the nearer endpoint is used: segment (0,0,0)-(10,0,0) with point (15,3,0) projects to
    /// (15,0,0), so closestPoint becomes (10,0,0) and the result is about 5.83.
    /// </summary>
    public float DistanceFromLine(Vector3 linePoint1, Vector3 linePoint2, Vector3 point, out Vector3 closestPoint) {
        float segmentLength = Distance(linePoint1, linePoint2);
        Vector3 projectedPoint = ProjectOnLine(point, linePoint2 - linePoint1, linePoint1);
        float distance1 = Distance(projectedPoint, linePoint1);
        float distance2 = Distance(projectedPoint, linePoint2);
        if (distance1 > segmentLength || distance2 > segmentLength) {
            if (distance1 > distance2) {
                closestPoint = linePoint2;
                return Distance(point, linePoint2);
            }
            closestPoint = linePoint1;
            return Distance(point, linePoint1);
        }
        closestPoint = projectedPoint;
        return Distance(projectedPoint, point);
    }

    /// <summary>
    /// Returns -1 when there are no edges or the nearest lies beyond maxDistance; on a tie the
    /// lower index is kept because only strictly shorter distances replace the best.
    /// </summary>
    public int FindBestEdge(float maxDistance, Vector3 targetPoint, out Vector3 closestPoint) {
        int index = -1;
        float shortestDistance = float.MaxValue;
        Vector3 value;

        closestPoint = Vector3.zero;

        for (int i = 0; i < edges.Length; i++) {
            float length = DistanceFromLine(edges[i].start, edges[i].end, targetPoint, out value);
            if (length < shortestDistance) {
                shortestDistance = length;
                closestPoint = value;
                index = i;
            }
        }

        if (shortestDistance > maxDistance) {
            return -1;
        }

        return index;
    }


    [ContextMenu("Debug")]
    public void DebugMe() {
        DebugMe(120f);
    }

    public void DebugMe(float time) {
        for(int i = 0; i < edges.Length; i++) {
            Debug.DrawLine(edges[i].start + Vector3.up * 100f, edges[i].end + Vector3.up * 100f, Color.yellow, time);
        }
    }

}
