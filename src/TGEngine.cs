/*
 * Simulates one aircraft engine. FixedUpdateCustom runs every physics step: it reads throttle,
 * reverser and helicopter inputs, then runs a state machine (OFF, STARTING, SHUTTING_DOWN,
 * RUNNING) that sets a target RPM. It eases CurrentRPM toward that target, turns the RPM into a
 * thrust force on the aircraft rigidbody, and burns fuel. The start and shutdown states last as
 * long as the sounds the sound manager returns. UpdateCustom runs every frame for the visuals and
 * sound. StartCustom must run before either update, because it sets the fuel rate and the
 * afterburner script and caches the renderer checks.
 */
using UnityEngine;

public class TGEngine : MonoBehaviour {
	public float IdleRPM = 280f, MaxRPM = 2800f;
    public float PowerAtMaxRPM = 300f;

    public EngineTypeEnum engineType = EngineTypeEnum.Piston;
    public bool reverserAvailable = false;

	public AnimationCurve PercentageForceAppliedVSAirspeedKTS;
	public Vector3 Thrust = Vector3.zero;
	public float thrustSize = 0f;
	public float DesiredRPM;
	public float CurrentRPM;
	public float forceMultiplier = 0f;
	public float velocityKTS = 0f;
	public float thrustPercent = 0f;
	public float minThrottleLimit = 0f;
	public TGAircraft aircraft;
	public Transform engineTransform;
	public EngineStateEnum engineState = EngineStateEnum.RUNNING;
	public Renderer propellerFixedRenderer;
	public Renderer propellerBlurRenderer;
	public Animator myAnimation;
	string animationReverse = "engine_reverse";
	public float reverse_position = 0f;

	public Transform myTransform;
	
	public TGParticlesConfig contrailParticles;
	public TGParticlesConfig startupParticles;
	public TGParticlesConfig engineFire;
	public TGParticlesConfig engineDamage;
	public TGParticlesConfig engineOilLeak;
	public TGParticlesConfig pistonFailure;
	
	public TGParticlesConfig afterburner;
	public bool afterBurnerAvailable = false;
	public float fuelFlowScalar;
	public float thrustSpecificFuelConsumption;
	public float bestPowerSpecificFuelConsumption;
	public float fuelConsumptionMultiplier = 0f;
	
	public TGEngineSoundManager soundManager;
	
	/// <summary>
	/// Length of the current starter, combustion or shutdown sound. Together with
	/// soundEffectTimeElapsed it times the STARTING and SHUTTING_DOWN states.
	/// </summary>
	float soundEffectTime;
	/// <summary>
	/// 1 while the starter sound plays, 2 while combustion ramps the engine up to idle.
	/// </summary>
	int startupStage;
	float soundEffectTimeElapsed;
	
	public JetEngineManager afterburnerScript;
	public int engineIndex = 0;
	
	/// <summary>
	/// Cached in StartCustom so that UpdateCustom can skip the renderer and material checks every
	/// frame.
	/// </summary>
	bool hasPropellerBlur = false, hasPropellerFixed = false;
	
	public enum EngineTypeEnum {
		Piston, Jet, None, HeloTurbine, Rocket, Turboprop
	}
	
	public enum EngineStateEnum {
		UNKNOWN, OFF, STARTING, SHUTTING_DOWN, RUNNING
	}
	
	public void StartCustom () {
		if (engineType == EngineTypeEnum.Jet){
			// Jets use the thrust-specific figure and all other types the power-specific one. In
			// RUNNING this multiplier turns the size of the thrust into fuel burned per second.
			fuelConsumptionMultiplier = 3.84e-06f * thrustSpecificFuelConsumption * fuelFlowScalar;
		} else {
			fuelConsumptionMultiplier = 3.84e-06f * bestPowerSpecificFuelConsumption * fuelFlowScalar;	
		}
		
		if (soundManager != null){
			soundManager.StartCustom();
			// A player aircraft starts silent when its fuel capacity is negative. Other aircraft
			// always start their sounds.
			if (!aircraft.isPlayer || aircraft.fuelManager.currentCapacity >= 0f)
				soundManager.PlayEngineSounds();
		}
		
		if (afterBurnerAvailable){
			afterburner.Play(engineTransform.position, true);
			// The JetEngineManager is taken from the particle instance that Play just created, so
			// Play has to come first.
			afterburnerScript = afterburner.instantiatedParticleTransform.GetComponent<JetEngineManager>();
			afterburner.instantiatedParticleTransform.position = engineTransform.position;
			afterburnerScript.StartCustom();
		}
		
		// Helicopters skip the airspeed curve in FixedUpdateCustom, so their thrust percentage
		// stays at 1.
		if (aircraft.isHelicopter){
			thrustPercent = 1f;
		}
		
		hasPropellerBlur = (propellerBlurRenderer != null && propellerBlurRenderer.material != null);
		hasPropellerFixed = (propellerFixedRenderer != null && propellerFixedRenderer.material != null);
	}
	
	/// <summary>
	/// Only a live player aircraft is affected. Failures subtract from 1, e.g. fire (-0.25) plus
	/// oil leak (-0.5) leaves 0.25, so full throttle becomes 0.25.
	/// </summary>
	public void AddDamageMultiplier (float damage){
		if (aircraft.isPlayer && !aircraft.isReplay)
			damageMultiplier += damage;
	}
	
	/// <summary>
	/// Clamped to 0..1 before it scales throttle and reverser, so a total below zero cuts the input
	/// to 0.
	/// </summary>
	float damageMultiplier = 1f;
	
	public float GetRPM (){
		return Mathf.Abs(CurrentRPM);
	}
	
	float currentHelicopterTailForce;
	
	/// <summary>
	/// Largest engine tilt in degrees for pitch. Roll allows six times this (30 degrees), and it
	/// also scales the tail yaw.
	/// </summary>
	const float helicopterEngineRotationMaxAngle = 5f;
	
	public void FixedUpdateCustom (float totalFixedTime) {
		// Checked every step. SwitchEngine ignores the transition states, so holding the input
		// toggles again only after a start or shutdown finishes.
		if (aircraft.inputManager.GetInput(TGControllerSurface.SWITCH_ENGINES) > 0f)
			SwitchEngine();

        if (aircraft.isHelicopter) {
			float ElevatorInput = aircraft.inputManager.GetInput(TGControllerSurface.ELEVATOR);
			float AileronInput = aircraft.inputManager.GetInput(TGControllerSurface.AILERON);
			float RudderInput = aircraft.inputManager.GetInput(TGControllerSurface.RUDDER);
			
			// On the ground yaw input is dropped. In the air a third of the aileron input is mixed
			// in, e.g. aileron 0.6 adds 0.2.
			if (aircraft.instrumentsManager.GetWheelGroundedCount() > 0){
				RudderInput = 0f;
			} else {
				RudderInput += (AileronInput / 3f);
			}
			
			// Tilt of the engine axis from world up, seen in the aircraft's pitch plane.
			// pitchValue is 90 when the nose is level and below 90 when it points up.
			float engineElevationAngle = Vector3.Angle(ProjectVectorOnPlane(aircraft.aircraftTransform.right, myTransform.forward), ProjectVectorOnPlane(aircraft.aircraftTransform.right, Vector3.up));
			float pitchValue = Vector3.Angle(aircraft.aircraftTransform.forward, Vector3.up);
			
			// With the nose up and negative input, or the nose down and positive input, the input
			// shrinks as the tilt nears 5 degrees. A 2.5 degree tilt halves it; 5 or more zeroes
			// it.
			if ((pitchValue < 90f && ElevatorInput < 0f) || (pitchValue > 90f && ElevatorInput > 0f)) {
				ElevatorInput *= Mathf.Clamp01(Mathf.Lerp(0f, 1f, 1f - engineElevationAngle / helicopterEngineRotationMaxAngle));
			}
			
			// More than 5 degrees nose-down forces the input to at most -0.1, and more than 5
			// degrees nose-up forces it to at least 0.1.
			if (pitchValue > 90f + helicopterEngineRotationMaxAngle && ElevatorInput > -0.1f) {
				ElevatorInput = -0.1f;
			} else if (pitchValue < 90f - helicopterEngineRotationMaxAngle && ElevatorInput < 0.1f) {
				ElevatorInput = 0.1f;
			}
			
			float engineRollAngle = Vector3.Angle(ProjectVectorOnPlane(aircraft.aircraftTransform.forward, myTransform.forward), ProjectVectorOnPlane(aircraft.aircraftTransform.forward, Vector3.up));
			float rollValue = Vector3.Angle(aircraft.aircraftTransform.right, Vector3.up);
			float rollRangeMultiplier = 6f;
			
			// Same rule for roll over a 30 degree range, e.g. 15 degrees of engine roll halves the
			// aileron input.
			if ((rollValue > 90f && AileronInput > 0f) || (rollValue < 90f && AileronInput < 0f)) {
				AileronInput *= Mathf.Clamp01(Mathf.Lerp(0f, 1f, 1f - engineRollAngle / (helicopterEngineRotationMaxAngle * rollRangeMultiplier)));
			}
			
			float maxRollAngle = helicopterEngineRotationMaxAngle * rollRangeMultiplier;
			if (rollValue > 90f + maxRollAngle && AileronInput > -0.1f) {
				AileronInput = -0.1f;
			} else if (rollValue < 90f - maxRollAngle && AileronInput < 0.1f) {
				AileronInput = 0.1f;
			}
			
			// Moves 30% toward the rudder input each step, then yaws the aircraft about its own up
			// axis. Full input at a 0.02 s step turns 0.4 degrees.
			currentHelicopterTailForce = Mathf.Lerp(currentHelicopterTailForce, RudderInput, 0.3f);
			aircraft.aircraftTransform.Rotate(0f, currentHelicopterTailForce * helicopterEngineRotationMaxAngle * Time.fixedDeltaTime * 4f, 0f, Space.Self);
			
			// A pitch of -90 degrees points the engine's forward axis along its local up. The
			// inputs tilt it by up to 5 degrees on each axis.
			myTransform.localRotation = Quaternion.Euler(ElevatorInput * helicopterEngineRotationMaxAngle - 90f, 0f, 0f) * Quaternion.Euler(0f, AileronInput * helicopterEngineRotationMaxAngle, 0f);
			
		}
        //---------------------------------------------------------------

        float throttle = aircraft.inputManager.GetInput(TGControllerSurface.THROTTLE) * Mathf.Clamp01(damageMultiplier);
		
		// Helicopters keep at least 10% throttle, so they never reach the reverser branch below.
		if (aircraft.isHelicopter){
			throttle = Mathf.Clamp(throttle, 0.1f, 1f);
		} else {
			throttle = Mathf.Clamp(throttle, 0f, 1f);
		}
		
		float reverser = 0f;
		
		// The reverser is read only when throttle is under 0.1. Above 0.025 it zeroes the throttle
		// input, and raising the throttle zeroes the reverser, so the two never act together.
		if (throttle < 0.1f){
			reverser = aircraft.inputManager.GetInput(TGControllerSurface.REVERSER) * Mathf.Clamp01(damageMultiplier);
			reverser = Mathf.Clamp(reverser, 0f, 1f);
			
			if (reverser > 0.025f){
				aircraft.inputManager.SetInput(TGControllerSurface.THROTTLE, 0f, true);
				throttle = 0f;
			}
		} else {
			aircraft.inputManager.SetInput(TGControllerSurface.REVERSER, 0f, true);
		}
		
		reverse_position = reverser;

        switch (engineState) {
			case EngineStateEnum.OFF:
				DesiredRPM = 0f;
				forceMultiplier = 0f;
				break;
			case EngineStateEnum.STARTING:
				soundEffectTimeElapsed += Time.fixedDeltaTime;
				
				// Without fuel the target drops tenfold each step, and the start is abandoned when
				// the sound ends.
				if (aircraft.fuelManager.currentCapacity <= 0f){
					DesiredRPM *= 0.1f;
					
					if (soundEffectTimeElapsed > soundEffectTime){
						SetEngineOff(true);
						DesiredRPM = 0f;
						forceMultiplier = 0f;
					}
				} else {
					// Stage 1 waits out the starter sound. Stage 2 ramps the target linearly from
					// 0 to idle over the combustion sound, then forces RUNNING.
					if (startupStage == 1){
						if (soundEffectTimeElapsed > soundEffectTime){
							soundEffectTime = soundManager.PlayCombustionStartSounds();
							soundEffectTimeElapsed = 0f;
							startupStage = 2;
						}
					} else if (startupStage == 2){
						DesiredRPM = ((soundEffectTimeElapsed / soundEffectTime) * IdleRPM);
						if (soundEffectTimeElapsed > soundEffectTime){
							SetEngineOn(true);
						}
					}
				}
				break;
			case EngineStateEnum.SHUTTING_DOWN:
				soundEffectTimeElapsed += Time.fixedDeltaTime;
				if (soundEffectTimeElapsed > soundEffectTime){
					SetEngineOff(true);
				} else {
					// Falls linearly from idle to 0, e.g. halfway through the sound it is IdleRPM
					// / 2.
					DesiredRPM = (1f - (soundEffectTimeElapsed / soundEffectTime)) * IdleRPM;
				}
				break;
			case EngineStateEnum.RUNNING:
                // A negative minThrottleLimit lets the reverser lower the target below idle. With
                // the defaults, throttle 0.5 gives 280 + 2520 * 0.5 = 1540 RPM.
                float modifiedThrottle = throttle + reverser * minThrottleLimit;
                DesiredRPM = IdleRPM + ((MaxRPM - IdleRPM) * modifiedThrottle);

                if (Mathf.Abs(DesiredRPM) > IdleRPM) {
					// Uses the actual CurrentRPM, not the target, so thrust lags the throttle. It
					// is 0.5 at 1540 RPM and turns negative below idle.
					forceMultiplier = ((CurrentRPM - IdleRPM) / (MaxRPM - IdleRPM));
				} else {
					forceMultiplier = 0f;
				}
				
				// Burn follows the size of the previous step's thrust, so reverse thrust burns
				// fuel too.
				aircraft.fuelManager.currentCapacity -= Mathf.Abs(thrustSize) * fuelConsumptionMultiplier * Time.fixedDeltaTime;
				break;
		}
		
		// Each step closes a fixedDeltaTime fraction of the gap to the target, e.g. 2% at 0.02 s.
		CurrentRPM = Mathf.Lerp(CurrentRPM, DesiredRPM, Time.fixedDeltaTime);

        velocityKTS = aircraft.instrumentsManager.GetAirspeedKnots();

        if (!aircraft.isHelicopter) {
			thrustPercent = PercentageForceAppliedVSAirspeedKTS.Evaluate(velocityKTS);
		}

		// On the ground, negative push-back input replaces the RPM force, e.g. -1 gives -0.5.
		if (aircraft.inputManager.GetInput(TGControllerSurface.PUSH_BACK) < 0f && aircraft.instrumentsManager.IsOnGround()){
			forceMultiplier = aircraft.inputManager.GetInput(TGControllerSurface.PUSH_BACK) * 0.5f;
		}

        float thrustSizeBase = (forceMultiplier * thrustPercent);

        // None and Rocket keep the previous thrustSize. Only the power-rated types multiply by
        // fixedDeltaTime.
        switch (engineType) {
			case EngineTypeEnum.Piston:
			case EngineTypeEnum.HeloTurbine:
			case EngineTypeEnum.Turboprop:
				thrustSize = thrustSizeBase * (PowerAtMaxRPM * 745.7f * Time.fixedDeltaTime);
				break;
			case EngineTypeEnum.Jet:
				thrustSize = thrustSizeBase * (PowerAtMaxRPM * 4.4482217f);
				
				if (aircraft.instrumentsManager.GetAltitudeFeet(true) > 29000f){
					contrailParticles.Play(engineTransform.position);
				} else {
					contrailParticles.Stop(ParticleSystemStopBehavior.StopEmitting);
				}
				break;
		}

		float thrustReducer = 1f;
		if (aircraft.aircraftTransform.position.y > 13000f){
			// Above 13 km thrust fades linearly from full at 13,000 m to 0 at 16,764 m.
			thrustReducer = Mathf.InverseLerp(16764f, 13000f, aircraft.aircraftTransform.position.y);
		}

		// At or above 16,764 m no thrust force is applied.
		if (aircraft.aircraftTransform.position.y < 16764f){
			if (!aircraft.isHelicopter) {
				// Negative thrust is dropped above 5 knots when the nose is more than 120 degrees
				// from the velocity, so it stops adding to backward motion.
				if (thrustSize < 0f){
					if (Vector3.Angle(aircraft.aircraftTransform.forward, aircraft.aircraftRigidBody.velocity.normalized) > 120f && aircraft.instrumentsManager.GetAirspeedKnots() > 5f){
						thrustSize = 0f;
					}
				}

				Thrust = myTransform.forward * thrustSize;

			} else {

				float verticalSpeed = aircraft.instrumentsManager.GetRateOfClimbMPS();
				// Lift falls with climb rate squared and reaches 0 at 15 m/s. Climbing at 7.5 m/s
				// gives 1 - 56.25/225 = 0.75.
				float liftMultiplier = verticalSpeed > 0 ? Mathf.Clamp01(1f - (verticalSpeed * verticalSpeed) / 225f) : 1f;
				Thrust = myTransform.forward * thrustSize * liftMultiplier;

				if (aircraft.instrumentsManager.GetWheelGroundedCount() == 0){
					float ElevatorInput = aircraft.inputManager.GetInput(TGControllerSurface.ELEVATOR);
					float AileronInput = aircraft.inputManager.GetInput(TGControllerSurface.AILERON);
					
					Vector3 pitchTorque = aircraft.aircraftTransform.forward * ElevatorInput * 4000f + aircraft.transform.right * AileronInput * 1000f;
					
					aircraft.aircraftRigidBody.AddForceAtPosition(pitchTorque * thrustPercent * 2f, aircraft.centerOfGravity.myTransform.position, ForceMode.Force);
				}
            }

			aircraft.aircraftRigidBody.AddForceAtPosition(Thrust * thrustReducer, myTransform.position, ForceMode.Force);
		}
		
		// Running dry starts the timed shutdown instead of cutting the engine at once.
		if (aircraft.fuelManager.currentCapacity <= 0f && engineState == EngineStateEnum.RUNNING){
			SetEngineOff(false);
		}
	}
	
	/// <summary>
	/// Correct only for a unit-length normal. The callers pass transform axes, which are unit
	/// length.
	/// </summary>
	static Vector3 ProjectVectorOnPlane(Vector3 planeNormal, Vector3 vector) {
        return vector - Vector3.Dot(vector, planeNormal) * planeNormal;
    }
	
	/// <summary>
	/// The visual block runs only when an Animator is set. The sound update runs either way.
	/// </summary>
	public void UpdateCustom (float volume){
		if (myAnimation != null){
			myAnimation.SetFloat(animationReverse, reverse_position);

			float RPMRatio = CurrentRPM / MaxRPM;

            if (!afterBurnerAvailable) {
				if (!aircraft.isHelicopter || engineIndex % 2 == 0){
					// CurrentRPM * 6 gives degrees per second. On helicopters, odd-indexed engines
					// spin the other way.
					engineTransform.Rotate(Vector3.forward, -CurrentRPM * 6f * Time.deltaTime);	
				} else {
					engineTransform.Rotate(Vector3.forward, CurrentRPM * 6f * Time.deltaTime);
				}
			} else {
				afterburnerScript.UpdateCustom(CurrentRPM / MaxRPM);
			}

            // The blur fades in as the fixed propeller fades out, e.g. at a ratio of 0.75 the
            // alphas are 0.75 and 0.25.
            if (hasPropellerBlur) {
				propellerBlurRenderer.material.SetFloat("_Alpha", RPMRatio);
				if (afterBurnerAvailable) {
					propellerBlurRenderer.material.SetFloat("_Mult", RPMRatio * 5f);
				}
			}
			
			if (hasPropellerFixed) {
				propellerFixedRenderer.material.SetFloat("_Alpha", 1f - RPMRatio);
			}
		}
		
		if (soundManager != null)
			soundManager.UpdateCustom(volume);
	}
	
	/// <summary>
	/// Does nothing on a destroyed aircraft or during a transition, so each start or shutdown
	/// completes.
	/// </summary>
	public void SwitchEngine (){
		if (!aircraft.destroyed){
			switch (engineState){
				case EngineStateEnum.OFF:
					SetEngineOn(false);
					break;
				case EngineStateEnum.STARTING:
				case EngineStateEnum.SHUTTING_DOWN:
					break;
				case EngineStateEnum.RUNNING:
					SetEngineOff(false);
					break;
			}
		}
	}
	
	/// <summary>
	/// Forced goes straight to OFF. Unforced starts a shutdown timed by the sound, which lasts 0
	/// without a sound manager, so the next step finishes it. Instruments are told only when the
	/// state actually changes.
	/// </summary>
	public void SetEngineOff (bool forced){
		if (forced){
			if (engineState != EngineStateEnum.OFF){
				engineState = EngineStateEnum.OFF;
				if (soundManager != null)
					soundManager.StopEngineSounds();
				
				aircraft.instrumentsManager.EngineStateChanged(engineState, engineIndex);
			}
		} else {
			if (engineState != EngineStateEnum.SHUTTING_DOWN){
				engineState = EngineStateEnum.SHUTTING_DOWN;
				soundEffectTimeElapsed = 0f;
				soundEffectTime = soundManager != null ? soundManager.PlayShutdownSounds() : 0f;
			
				aircraft.instrumentsManager.EngineStateChanged(engineState, engineIndex);
			}
		}
	}
	
	/// <summary>
	/// Forced jumps straight to RUNNING. Unforced begins the two-stage start at stage 1, timed by
	/// the starter sound.
	/// </summary>
	public void SetEngineOn (bool forced){
		if (forced){
			if (engineState != EngineStateEnum.RUNNING){
				engineState = EngineStateEnum.RUNNING;
				if (soundManager != null)
					soundManager.PlayEngineSounds();
				
				aircraft.instrumentsManager.EngineStateChanged(engineState, engineIndex);
			}
		} else {
			if (engineState != EngineStateEnum.STARTING){
				engineState = EngineStateEnum.STARTING;
				startupStage = 1;
				
				if (engineType == EngineTypeEnum.Piston || engineType == EngineTypeEnum.Turboprop){
					startupParticles.Play(engineTransform.position);
				}
				
				soundEffectTimeElapsed = 0f;
				soundEffectTime = soundManager.PlayStartSounds();
			
				aircraft.instrumentsManager.EngineStateChanged(engineState, engineIndex);
			}
		}
	}
}
