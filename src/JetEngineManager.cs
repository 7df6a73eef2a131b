/*
 * Drives a burner particle effect from throttle. The flame shows only above 0.1 throttle, and the
 * particle speed eases toward a target that grows with throttle.
 */
using UnityEngine;

public class JetEngineManager : MonoBehaviour
{
	public ParticleSystem burnerParticleSystem;
	private float speedHasToBe;
	private const float minSpeed = 1f;
	private float speed;
	private float burnerSize = 1.3f;
	
	public void StartCustom()
	{
		this.speedHasToBe = minSpeed;
	}
	
	public void UpdateCustom(float throttle)
	{
		this.speedHasToBe = minSpeed + throttle * 2f;
		// The speed moves 0.05 per call toward the target, so it hovers within 0.05 of it rather
		// than settling exactly.
		this.speed += ((this.speed < this.speedHasToBe) ? 0.05f : -0.05f);
		float startSize = (throttle > 0.1f) ? this.burnerSize : 0f;
		this.burnerParticleSystem.Set3DStartSize(startSize, startSize, startSize, startSize, startSize, startSize);
		this.burnerParticleSystem.SetStartSpeed(-this.speed);
	}
}
