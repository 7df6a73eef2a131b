/*
 * Moves a single particle-emitting marker along a chain of waypoint transforms at a constant speed
 * to preview a route. InitPath stores the path on the one shared instance, creating that instance
 * from a resource if none exists. Show starts a run from any transform toward a chosen waypoint.
 * Update then advances segment by segment, blending position and rotation, and calls Stop after
 * the last waypoint.
 */
using UnityEngine;

public class PathDisplayer : MonoBehaviour
{
	private const string resourceName = "PathDisplayer";
	private const float DEFAULT_SPEED = 100f;

	private Transform[] path;
	private Transform transform;
	private ParticleSystem particleSystem;
	
	private float speed = DEFAULT_SPEED;
	private bool active;
	private float currentDistance;
	private float elapsedDistance;
	private int currentWaypoint;
	private Quaternion rot1;
	private Quaternion rot2;
	private Transform wp1;
	private Transform wp2;

	/// <summary>
	/// The most recently awakened component; every static method acts on it.
	/// </summary>
	private static PathDisplayer instance;
    
	void Awake()
	{
		instance = this;
		transform = GetComponent<Transform>();
		particleSystem = GetComponentInChildren<ParticleSystem>();
		// The marker stays silent until Show starts a run.
		particleSystem.Stop();
	}
	
	void Update()
	{
		if (active)
		{
			// Distance covered within the current segment, e.g. speed 100 over 0.3 s adds 30.
			elapsedDistance += Time.deltaTime * speed;
			
			if (elapsedDistance >= currentDistance)
			{
				// Carries the overshoot into the next segment: 55 covered on a 50-long segment
				// starts the next one at 5.
				elapsedDistance -= currentDistance;
			
				currentWaypoint++;
				// The run ends once the index passes the path's last element.
				if (currentWaypoint >= path.Length)
				{
					Stop();
					return;
				}
				
				currentDistance = Vector3.Distance(path[currentWaypoint - 1].position, path[currentWaypoint].position);
				rot1 = path[currentWaypoint - 1].rotation;
				rot2 = path[currentWaypoint].rotation;
				wp1 = path[currentWaypoint - 1];
				wp2 = path[currentWaypoint];
			}
			
			// Fraction of the segment done, e.g. 30 of 50 gives 0.6; Lerp clamps it at 1 if a
			// carried overshoot exceeds a short segment.
			float lerpAmount = elapsedDistance/currentDistance;
			transform.position = Vector3.Lerp(instance.wp1.position, instance.wp2.position, lerpAmount);
			transform.rotation = Quaternion.Lerp(rot1, rot2, lerpAmount);
		}
	}
	
	public static void InitPath(Transform[] path)
	{
		if (instance != null)
		{
			instance.path = path;
		} 
		else
		{
			// Instantiating runs the new object's Awake, which sets instance before the next line
			// uses it.
			GameObject.Instantiate(Resources.Load(resourceName));
			instance.path = path;
		}
	}
	
	public static void Show(Transform startTransform, int startWaypoint, float speed = DEFAULT_SPEED)
	{
		if (instance != null && instance.path != null && startWaypoint < instance.path.Length)
		{
			instance.elapsedDistance = 0f;
			// The first segment runs from startTransform itself rather than from a waypoint,
			// beginning with a rotation that faces the target waypoint.
			instance.currentDistance = Vector3.Distance(startTransform.position, instance.path[startWaypoint].position);
			
			instance.rot1 = Quaternion.LookRotation(instance.path[startWaypoint].position - startTransform.position);
			instance.rot2 = instance.path[startWaypoint].rotation;
			
			instance.speed = speed;
			
			instance.currentWaypoint = startWaypoint;
			
			instance.wp1 = startTransform;
			instance.wp2 = instance.path[startWaypoint];
			
			instance.active = true;
			
			instance.particleSystem.SetEmissionEnabled(true);
			instance.particleSystem.Play();
		}
	}
	
	public static void Stop()
	{
		instance.active = false;
		// Only emission is switched off, so particles already emitted can finish and the marker
		// stays where it stopped.
		instance.particleSystem.SetEmissionEnabled(false);
	}
}
