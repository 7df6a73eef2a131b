/*
 * Handles contacts reported by the aircraft. When the aircraft is moving or upside down and
 * touches the ground layer, a hard or inverted hit crashes it, and the other object's tag picks
 * splash, scrape or surface particles. StartCustom must run first, or the layer stays 0.
 */
using UnityEngine;

public class TGAircraftCollider : MonoBehaviour
{
	public TGParticlesConfig waterspeedParticles;
	public TGParticlesConfig dirtParticles;
	public TGParticlesConfig concreteParticles;
	public TGAircraft aircraft;
	[HideInInspector]
	public int otherLayerToHit;
	
	public void StartCustom()
	{
		otherLayerToHit = LayerMask.NameToLayer("TG_GROUND");
	}
	
	public void CollisionHandle(GameObject otherObject, float impactForce, Vector3 worldPosition)
	{
		// Upside down means the up vector is within 90 degrees of world down, and an inverted
		// contact crashes even at low speed.
		bool inverted = Vector3.Angle(aircraft.aircraftTransform.up, Vector3.down) < 90f;
		if (aircraft.instrumentsManager.aircraftVelocityMagnitude > 1f || inverted)
		{
			if (otherObject.layer == otherLayerToHit)
			{
				if (impactForce > 10f || inverted)
				{
					aircraft.CrashAirplane(Vector3.zero, true, false);
				}
				if (otherObject.CompareTag("Water_Runways") || otherObject.CompareTag("Snow_Ice"))
				{
					waterspeedParticles.Play(worldPosition, false);
					aircraft.soundsManager.PlaySplashSound();
				}
				else
				{
					// A scrape sound plays only for light impacts of 1 or less.
					if (impactForce <= 1f)
					{
						aircraft.soundsManager.PlayFuselageScrapeSound();
					}
					if (otherObject.CompareTag("Asphalt") || otherObject.CompareTag("Concrete"))
					{
						concreteParticles.Play(worldPosition, false);
					}
					else if (otherObject.CompareTag("Turf_Grass") || otherObject.CompareTag("Dirt_Brown") || otherObject.CompareTag("Gravel_Grey") || otherObject.CompareTag("Dry_Lakebed"))
					{
						dirtParticles.Play(worldPosition, false);
					}
				}
				aircraft.TestWaterCollision(otherObject.GetComponent<MeshRenderer>(), Vector3.zero);
			}
		}
	}
}
