using UnityEngine;

/// <summary> Configuration of a particle effect </summary>
[System.Serializable]
public class TGParticlesConfig
{
	/// <summary> If true, the particle system will automatically start playing on awake. </summary>
	public bool playOnAwake;

	/// <summary> If set to true, the particle system will loop. </summary>
	public bool looping;

	/// <summary> Align particles based on the Transform or move their Z axis to the aircraft's forward. </summary>
	public ParticleSystemRenderSpace renderSpace;

	/// <summary> As this particle system is move with the aircraft (linked to it's forward), it allows timing in distance </summary>
	public float zOffset;
	
	/// <summary> The effect's prefab, automatically instantiated when the effect is played first time. </summary>
	public GameObject particlePrefab;

	/// <summary> Instantiated controller on play. </summary>
	TGParticlesController particlesController;

	/// <summary> Particles transform (probably from the aircraft that owns this set). </summary>
	public Transform myTransform;

	/// <summary> Particle's scale. </summary>
	public Vector3 particleLocalScale;

	/// <summary> Particle's container instantiated on play. </summary>
	[HideInInspector]
	public Transform instantiatedParticleTransform;

	/// <summary> Reference to the aircraft this particle belongs. </summary>
	public TGAircraft aircraft;

	/// <summary> Plays a particle effect at a position. </summary>
	public void Play(Vector3 worldPosition, bool isLight = false)
	{
		//instantiate once
		if (instantiatedParticleTransform == null)
		{
			// With no prefab the call returns without playing, and it tries again on the next
			// call.
			if (particlePrefab == null)
			{
				return;
			}

			// The instance is parented to myTransform without keeping world position, so it
			// follows the aircraft.
			GameObject instantiatedParticle = GameObject.Instantiate(particlePrefab, myTransform, false);

			instantiatedParticleTransform = instantiatedParticle.transform;
			instantiatedParticleTransform.localScale = particleLocalScale;

			ParticleSystem[] emitters = instantiatedParticle.GetComponentsInChildren<ParticleSystem>();
			ParticleSystemRenderer[] emittersRenderers = instantiatedParticle.GetComponentsInChildren<ParticleSystemRenderer>();

			//set emitter's properties
			for (int j = 0; j < emitters.Length; j++)
			{
                // Light effects are not registered in aircraft.particles.
                if(!isLight)
				    aircraft.particles.Add(emitters[j]);

				//ordering inside container
				emitters[j].GetComponent<ParticleSystemRenderer>().sortingOrder = j+1;

				//looping state
				emitters[j].SetLooping(looping);

				//play on awake state
				emitters[j].SetPlayOnAwake(playOnAwake);

				//align to TRANSFORM (thus, rotating, instantiating on material rotation) or to VIEW (aligning effect with object)
				emittersRenderers[j].alignment = renderSpace;
			}

			particlesController = instantiatedParticle.GetComponent<TGParticlesController>();
		}

		//move the position forward
		worldPosition += instantiatedParticleTransform.rotation * new Vector3(0.0f, 0.0f, zOffset);

		//activate gameobject, which triggers proper sounds and animations
		if (particlesController != null)
		{
			particlesController.Play(worldPosition);
		}
    }
	
	/// <summary> Stops the particle effect with the behaviour. </summary>
	public void Stop(ParticleSystemStopBehavior behaviour)
	{
		//deactivate gameobject, which triggers proper sounds and animations
		if (particlesController != null)
		{
			particlesController.Stop(behaviour);
		}
	}
}
