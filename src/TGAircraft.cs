/*
 * Coordinates one aircraft. StartCustom creates the shared managers and starts every attached
 * part. UpdateCustom runs input, instruments, wheels, fuel and cockpit for the player, or a shadow
 * for AI, then ticks engines, surfaces, gear, lights, rotors and sound. FixedUpdateCustom advances
 * engines, wings and rotors on the physics step. In replay mode the rigidbody turns kinematic and
 * only replay time advances. Collisions go contact by contact to TGAircraftCollider, which can
 * call CrashAirplane; calling it with destroy false revives the aircraft. StartCustom must run
 * before the update methods, since they use the managers it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TGAircraft : MonoBehaviour
{
	public TGAircraftConfig aircraftConfig;
	
	[UnityEngine.Header("------------------ Aircraft ------------------")]
	public Vector3 groundPosition;
	public Vector3 groundAngle;
	public Vector2 weight_ui;
	public Vector2 weight_RigidBody;
	public Vector2 airplaneSize;
	public float maxIndicatedSpeedKnots;
	/// <summary>
	/// Clamped to 0..1 in StartCustom, but only for the player.
	/// </summary>
	public float RollwiseDamping = 1f;
	public Transform aircraftTransform;
	public Transform airplane_model;
	public Transform cockpit_model;
	public Transform centerOfLOD;
	public Rigidbody aircraftRigidBody;
	public TGCenterOfGravity centerOfGravity;
	public TGCockpit cockpit;
	public TGInputManager inputManager;
	public TGFuelManager fuelManager;
	public TGAutoPilot autoPilot;
	public TGDoors doors;
	public bool isHelicopter;
	public bool destroyed;
	
	[UnityEngine.Header("------------------ Attached ------------------")]
	public TGInstrumentsManager instrumentsManager;
	public TGParticlesConfig explosion;
	public TGEngine[] aircraftEngines;
	public TGControlSurface[] controlSurfaces;
	public TGFlap[] flaps;
	public TGWing[] wings;
	public TGLandingGear[] landingGears;
	public TGSpoiler[] spoilers;
	public TGWheelController[] wheels;
	public TGGroundEffect[] groundEffects;
	public TGAircraftLight[] lights;
	public TGWeight[] stationWeights;
	public TGAircraftCollider[] colliders;
	public TGRotor[] rotors;
	public TGEngineDamageManager damageManager;
	public TGAircraftReplayManager aircraftReplayManager;
	public Transform shadowTransform;
	public Transform airplaneCenter;
	public TGAircraftShadow aiShadow;
	
	[UnityEngine.Header("------------------ Sound ------------------")]
	public TGAircraftSoundManager soundsManager;
	
	/// <summary>
	/// Yaw in degrees from the previous player frame, used to derive angularVelocity.
	/// </summary>
	private float lastHeading;
	public float angularVelocity;
	/// <summary>
	/// Seconds of non-replay player flight, summed per frame. It caps replayTime and timestamps
	/// takeoff, landing and crash events.
	/// </summary>
	public float flightUpdateTime;
	/// <summary>
	/// Physics-step clock passed to engines, wings and rotors.
	/// </summary>
	public float flightFixedUpdateTime;
	public float replayTime;
	private bool _isReplay;
	/// <summary>
	/// Counts player frames; every 60th frame saves a replay snapshot.
	/// </summary>
	private int replayFrameSkipCount;
	/// <summary>
	/// Fuel saved at a crash so that a revive can put it back.
	/// </summary>
	private float fuelBeforeExplosion;
	
	private float waterCollisionLastTestTime;
	[HideInInspector]
	public bool isPlayer;
	[HideInInspector]
	public Transform mainCameraTransform;
	/// <summary>
	/// Particle systems whose live particles OffsetMoved shifts.
	/// </summary>
	public List<ParticleSystem> particles;

	/// <summary>
	/// Setting this also toggles the rigidbody's kinematic flag, so forces stop moving the aircraft
	/// during replay.
	/// </summary>
	public bool isReplay
	{
		get
		{
			return _isReplay;
		}
		set
		{
			_isReplay = value;
			aircraftRigidBody.isKinematic = _isReplay;
		}
	}
	
	/// <summary>
	/// Damage and instrument managers are created first for every aircraft. The replay manager,
	/// centre of gravity, cockpit, doors, fuel, ground effects, wheels, colliders and autopilot
	/// start only for the player, and AI aircraft start only their shadow. As a result,
	/// aircraftReplayManager is not created here for AI aircraft.
	/// </summary>
	public void StartCustom(bool isPlayer)
	{
		this.isPlayer = isPlayer;
		damageManager = new TGEngineDamageManager(this);
		destroyed = false;
		// Requires a camera tagged MainCamera; its position later drives light updates.
		mainCameraTransform = Camera.main.transform;
		instrumentsManager = new TGInstrumentsManager(this);
		
		if (this.isPlayer)
		{
			RollwiseDamping = Mathf.Clamp(RollwiseDamping, 0f, 1f);
			aircraftReplayManager = new TGAircraftReplayManager(this);
			centerOfGravity.Initialize(aircraftRigidBody);
			cockpit.StartCustom(this);
			doors.StartCustom();
			// Fills the tank to its maximum capacity.
			fuelManager.StartCustom(fuelManager.maxCapacity);
			
			for (int i = 0; i < groundEffects.Length; i++)
			{
				groundEffects[i].StartCustom(this);
			}
			
			for (int i = 0; i < wheels.Length; i++)
			{
				wheels[i].StartCustom();
			}
			
			for (int i = 0; i < colliders.Length; i++)
			{
				colliders[i].StartCustom();
			}
			
			autoPilot.StartCustom(this);
		}
		else
		{
			aiShadow.StartCustom();
		}
		
		inputManager.StartCustom();
		
		for (int i = 0; i < controlSurfaces.Length; i++)
		{
			controlSurfaces[i].StartCustom();
		}
		
		for (int i = 0; i < aircraftEngines.Length; i++)
		{
			aircraftEngines[i].StartCustom();
		}
		
		for (int i = 0; i < landingGears.Length; i++)
		{
			landingGears[i].StartCustom();
		}
		
		for (int i = 0; i < flaps.Length; i++)
		{
			flaps[i].StartCustom();
		}
		
		for (int i = 0; i < spoilers.Length; i++)
		{
			spoilers[i].StartCustom();
		}
		
		for (int i = 0; i < wings.Length; i++)
		{
			wings[i].StartCustom();
		}
		
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i].StartCustom();
		}
		
		for (int i = 0; i < rotors.Length; i++)
		{
			rotors[i].StartCustom();
		}
		
		soundsManager.StartCustom();
		
		// Seeds the heading so the first angularVelocity measures one frame of turn, not a jump
		// from zero.
		lastHeading = aircraftTransform.eulerAngles.y;
		angularVelocity = 0f;
		
		// Applies the shadow setup for the current quality level.
		OnQualityLevelChanged();
	}
	
	/// <summary>
	/// Hides the info box and stores replay metadata on the replay manager, so it needs the
	/// player's StartCustom to have run.
	/// </summary>
	public void SetReplayValues(InfoBoxBehaviour infoBox, string playerName, string aircraftName, string liveryName, DateTime flightStartTime, string cityName, AudioSource replayMusic)
	{
		infoBox.gameObject.SetActive(false);
		aircraftReplayManager.playerName = playerName;
		aircraftReplayManager.aircraftName = aircraftName;
		aircraftReplayManager.liveryName = liveryName;
		aircraftReplayManager.flightStartTime = flightStartTime;
		aircraftReplayManager.cityName = cityName;
		aircraftReplayManager.infoBox = infoBox;
		aircraftReplayManager.replayMusic = replayMusic;
	}
	
	public void UpdateCustom(float deltaTime, Vector3 worldOffset)
	{
		// Only the player advances replay time; an AI aircraft with isReplay set falls through to
		// the normal branch.
		if (isReplay && isPlayer)
		{
			replayTime += deltaTime;
			// Clamped so playback never runs past the recorded flight time, nor below zero if
			// deltaTime is negative.
			replayTime = Mathf.Clamp(replayTime, 0f, flightUpdateTime);
			aircraftReplayManager.UpdateReplayTime(deltaTime, worldOffset);
		}
		else
		{
			if (isPlayer)
			{
				flightUpdateTime += deltaTime;
				replayFrameSkipCount++;
				// One snapshot per 60 frames, so the sampling rate follows the frame rate, not
				// seconds.
				if (replayFrameSkipCount % 60 == 0)
				{
					aircraftReplayManager.SaveAircraftState(worldOffset);
				}
				
				// A destroyed aircraft stops reading input and autopilot, while instruments, doors
				// and wheels keep updating.
				if (!destroyed)
				{
					inputManager.UpdateCustom();
					autoPilot.UpdateCustom();
				}
				instrumentsManager.UpdateCustom();
				doors.UpdateCustom(deltaTime);
				
				bool anyWheelGrounded = false;
				for (int i = 0; i < wheels.Length; i++)
				{
					// The first argument uses Time.deltaTime rather than the deltaTime parameter:
					// airspeed times Unity's frame time.
					wheels[i].UpdateCustom(instrumentsManager.GetAirspeedMS() * Time.deltaTime, deltaTime, soundsManager.aircraftSoundVolume);
					if (wheels[i].isGrounded)
					{
						anyWheelGrounded = true;
					}
				}
				
				// When airborne, the landing moment is cleared and the takeoff moment is recorded
				// once, with -1 marking "not set". Back on the ground after a takeoff, the landing
				// moment is recorded once.
				if (!anyWheelGrounded)
				{
					aircraftReplayManager.landMoment = -1f;
					if (Mathf.Approximately(aircraftReplayManager.takeOffMoment, -1f))
					{
						aircraftReplayManager.takeOffMoment = flightUpdateTime;
					}
				}
				else if (!Mathf.Approximately(aircraftReplayManager.takeOffMoment, -1f) && Mathf.Approximately(aircraftReplayManager.landMoment, -1f))
				{
					aircraftReplayManager.landMoment = flightUpdateTime;
				}
				
				fuelManager.UpdateCustom();
				cockpit.UpdateCustom();
				
				// Gives degrees per second from the yaw change. DeltaAngle wraps, so a move from
				// 350 to 10 over 0.02 s gives 20 / 0.02 = 1000, not -17000.
				angularVelocity = Mathf.DeltaAngle(lastHeading, aircraftTransform.eulerAngles.y) / deltaTime;
				lastHeading = aircraftTransform.eulerAngles.y;
				
				// Flips every light on every frame the switch input is positive.
				if (inputManager.GetInput(TGControllerSurface.LIGHTS_SWITCH) > 0f)
				{
					for (int i = 0; i < lights.Length; i++)
					{
						lights[i].ActivateLights(lights[i].lightType, !lights[i].lightIsOn, true);
					}
				}
			}
			else
			{
				aiShadow.UpdateCustom();
			}
			
			// These run for both player and AI whenever not in replay.
			for (int i = 0; i < aircraftEngines.Length; i++)
			{
				aircraftEngines[i].UpdateCustom(soundsManager.engineSoundVolume);
			}
			
			for (int i = 0; i < controlSurfaces.Length; i++)
			{
				controlSurfaces[i].UpdateCustom();
			}
			
			for (int i = 0; i < flaps.Length; i++)
			{
				flaps[i].UpdateCustom();
			}
			
			for (int i = 0; i < spoilers.Length; i++)
			{
				spoilers[i].UpdateCustom();
			}
			
			for (int i = 0; i < landingGears.Length; i++)
			{
				landingGears[i].UpdateCustom(deltaTime);
			}
			
			for (int i = 0; i < lights.Length; i++)
			{
				lights[i].UpdateCustom(mainCameraTransform.position);
			}
			
			for (int i = 0; i < rotors.Length; i++)
			{
				rotors[i].UpdateCustom();
			}
			
			soundsManager.UpdateCustom(flightUpdateTime, deltaTime);
		}
	}
	
	/// <summary>
	/// Skips all physics-step work in replay; otherwise it runs for player and AI alike.
	/// </summary>
	public void FixedUpdateCustom()
	{
		if (!isReplay)
		{
			flightFixedUpdateTime += Time.fixedDeltaTime;
			
			for (int i = 0; i < aircraftEngines.Length; i++)
			{
				aircraftEngines[i].FixedUpdateCustom(flightFixedUpdateTime);
			}
			
			for (int i = 0; i < wings.Length; i++)
			{
				wings[i].FixedUpdateCustom(flightFixedUpdateTime);
			}
			
			for (int i = 0; i < rotors.Length; i++)
			{
				rotors[i].FixedUpdateCustom(flightFixedUpdateTime);
			}
		}
	}
	
	public void OnDestroyCustom()
	{
		aircraftConfig.ReleaseTextures();
	}
	
	public void OnQualityLevelChanged()
	{
		int currentQualityLevel = QualitySettings.GetQualityLevel();
		// Only quality index 5 counts as high. Then the separate shadow object is hidden and the
		// sun casts hard shadows; otherwise the shadow object shows and the sun casts none.
		bool highQuality = currentQualityLevel == 5;
		
		if (shadowTransform != null)
		{
			shadowTransform.gameObject.SetActive(!highQuality);
		}
		
		RenderSettings.sun.shadows = (highQuality ? LightShadows.Hard : LightShadows.None);
	}
	
	public void SetEngineRPMs(float rpm)
	{
		for (int i = 0; i < aircraftEngines.Length; i++)
		{
			aircraftEngines[i].CurrentRPM = rpm;
		}
	}
	
	/// <summary>
	/// Enter and stay share one handler, so a resting contact is re-checked on every physics step.
	/// </summary>
	private void OnCollisionStay(Collision collision)
	{
		HandleCollision(collision);
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		HandleCollision(collision);
	}
	
	private void HandleCollision(Collision collision)
	{
		ContactPoint[] contacts = collision.contacts;
		for (int i = 0; i < contacts.Length; i++)
		{
			TGAircraftCollider aircraftCollider = contacts[i].thisCollider.GetComponent<TGAircraftCollider>();
			if (aircraftCollider != null)
			{
				// For each contact whose own collider carries TGAircraftCollider, passes the
				// relative velocity projected onto the contact normal as the impact force.
				aircraftCollider.CollisionHandle(contacts[i].otherCollider.gameObject, Vector3.Dot(contacts[i].normal, collision.relativeVelocity), contacts[i].point);
			}
		}
	}
	
	public void ChangeCameraView(bool isCockpit)
	{
		// Shadow distance changes only at quality 5: 10 in the cockpit, 50 outside. The sound
		// cockpit flag is set in every case.
		if (QualitySettings.GetQualityLevel() == 5)
		{
			if (isCockpit)
			{
				QualitySettings.shadowDistance = 10f;
			}
			else
			{
				QualitySettings.shadowDistance = 50f;
			}
		}
		TGAircraftSoundManager.isInsideCockpit = isCockpit;
	}
	
	/// <summary>
	/// destroy true crashes a live aircraft, and destroy false revives a destroyed one. Any other
	/// combination does nothing, so a repeated crash call is ignored.
	/// </summary>
	public void CrashAirplane(Vector3 worldOffset, bool destroy = true, bool IsMission = false)
	{
		if (destroy && !this.destroyed)
		{
			this.destroyed = true;
			this.soundsManager.PlayCrashSound();
			if (this.isPlayer)
			{
				// The explosion plays at the centre of gravity for the player, the LOD centre for
				// an AI plane, and the first engine for an AI helicopter.
				this.explosion.Play(this.centerOfGravity.myTransform.position, false);
			}
			else
			{
				if (!this.isHelicopter)
				{
					this.explosion.Play(this.centerOfLOD.position, false);
				}
				else
				{
					this.explosion.Play(this.aircraftEngines[0].engineTransform.position, false);
				}
			}
			if (this.fuelManager != null)
			{
				// Fuel is zeroed but remembered for a later revive.
				this.fuelBeforeExplosion = this.fuelManager.currentCapacity;
				this.fuelManager.currentCapacity = 0f;
			}
			for (int i = 0; i < this.aircraftEngines.Length; i++)
			{
				this.aircraftEngines[i].SetEngineOff(true);
			}
			for (int j = 0; j < this.wheels.Length; j++)
			{
				// Wheel colliders are turned off, so the wreck no longer rests on its wheels.
				this.wheels[j].myWheelCollider.enabled = false;
			}
			
			instrumentsManager.AircraftDestroyed(destroy);
			if (isPlayer && !isReplay)
			{
				// Logs crash marker 1 at the current flight time; a revive logs marker 0.
				aircraftReplayManager.crashData.Add(new TGReplayData
				{
					time = flightUpdateTime,
					eventData = new int[]{1}
				});
			}
		}
		else if (this.destroyed && !destroy)
		{
			this.destroyed = false;
			instrumentsManager.AircraftDestroyed(false);
			this.explosion.Stop(ParticleSystemStopBehavior.StopEmittingAndClear);
			if (this.fuelManager != null)
			{
				this.fuelManager.currentCapacity = this.fuelBeforeExplosion;
			}
			for (int k = 0; k < this.aircraftEngines.Length; k++)
			{
				this.aircraftEngines[k].SetEngineOn(true);
			}
			for (int l = 0; l < this.wheels.Length; l++)
			{
				this.wheels[l].myWheelCollider.enabled = true;
				// Each re-enabled wheel gets a tiny nonzero motor torque, negligible as a drive
				// force.
				this.wheels[l].myWheelCollider.motorTorque = 1E-07f;
			}
			this.inputManager.SetInput(TGControllerSurface.ELEVATOR, 0f, true);
			this.inputManager.SetInput(TGControllerSurface.AILERON, 0f, true);
			this.inputManager.SetInput(TGControllerSurface.RUDDER, 0f, true);
			// Outside missions the aircraft is moved back to its state 10 s before the latest
			// crash record, e.g. a crash at 125 s restores the 115 s state, clamped to 0 for early
			// crashes. This requires at least one crash record and one engine.
			if (!IsMission)
			{
				float time = Mathf.Clamp(this.aircraftReplayManager.crashData[this.aircraftReplayManager.crashData.Count - 1].time - 10f, 0f, flightUpdateTime);
				Vector3 positionAtTime = this.aircraftReplayManager.GetPositionAtTime(time, worldOffset);
				Vector3 eulerAngles = this.aircraftReplayManager.GetRotationAtTime(time).eulerAngles;
				// Keeps only the heading, so the aircraft restarts level.
				eulerAngles.x = (eulerAngles.z = 0f);
				this.aircraftTransform.localPosition = positionAtTime;
				this.aircraftTransform.rotation = Quaternion.Euler(eulerAngles);
				// Restarts at 56 m/s along its nose, with full throttle and maximum RPM.
				this.aircraftRigidBody.velocity = this.aircraftTransform.forward * 56f;
				this.aircraftRigidBody.angularVelocity = Vector3.zero;
				this.inputManager.SetInput(TGControllerSurface.THROTTLE, 1f, true);
				this.SetEngineRPMs(this.aircraftEngines[0].MaxRPM);
			}
			else
			{
				// In missions the aircraft is stopped in place, with the throttle closed and
				// engines at idle RPM.
				this.aircraftRigidBody.velocity = Vector3.zero;
				this.aircraftRigidBody.angularVelocity = Vector3.zero;
				this.inputManager.SetInput(TGControllerSurface.THROTTLE, 0f, true);
				this.SetEngineRPMs(this.aircraftEngines[0].IdleRPM);
			}
			
			if (isPlayer && !isReplay)
			{
				aircraftReplayManager.crashData.Add(new TGReplayData
				{
					time = flightUpdateTime,
					eventData = new int[1]
				});
			}
		}
	}
	
	public void TestWaterCollision(MeshRenderer CollidedMesh, Vector3 worldOffset)
	{}
	
	public void SetVolumes(float generalVolume, float engineVolume)
	{
		soundsManager.aircraftSoundVolume = generalVolume;
		// Engine volume is split evenly across engines, e.g. 0.8 over 2 engines gives 0.4 each.
		soundsManager.engineSoundVolume = engineVolume / aircraftEngines.Length;
	}
	
	public void SetVolumesForced(float generalVolume, float engineVolume)
	{
		// Acts only when either stored volume differs. It then sets every child AudioSource to the
		// smaller input before storing both values.
		if (!Mathf.Approximately(soundsManager.aircraftSoundVolume, generalVolume) || !Mathf.Approximately(soundsManager.engineSoundVolume, engineVolume / aircraftEngines.Length))
		{
			AudioSource[] audioSources = base.gameObject.GetComponentsInChildren<AudioSource>();
			float volume = Mathf.Min(generalVolume, engineVolume);
			for (int i = 0; i < audioSources.Length; i++)
			{
				audioSources[i].volume = volume;
			}
			soundsManager.aircraftSoundVolume = generalVolume;
			soundsManager.engineSoundVolume = engineVolume / aircraftEngines.Length;
		}
	}
	
	/// <summary>
	/// Copies out each listed system's live particles, adds the offset to each position and writes
	/// them back, so existing particles move by the same offset.
	/// </summary>
	public void OffsetMoved(Vector3 offset)
	{
		for (int i = 0; i < particles.Count; i++)
		{
			ParticleSystem.Particle[] liveParticles = new ParticleSystem.Particle[particles[i].particleCount];
			particles[i].GetParticles(liveParticles);
			for (int j = 0; j < liveParticles.Length; j++)
			{
				liveParticles[j].position += offset;
			}
			particles[i].SetParticles(liveParticles, liveParticles.Length);
		}
	}
}
