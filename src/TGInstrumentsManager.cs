using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary> Conversions to various measurements </summary>
[Serializable]
public class TGInstrumentsManager
{
	/// <summary>Aircraft's airspeed</summary>
	public float aircraftVelocityMagnitude;

	/// <summary>Aircraft's altitude to terrain</summary>
	private float altitudeToTerrain;

	/// <summary>Terrain hit data</summary>
	public RaycastHit terrainHit;

	/// <summary>The aircraft this instance is attached to</summary>
	private TGAircraft aircraft;

	/// <summary>The Terrains LayerMask</summary>
	public LayerMask terrainMask;

	/// <summary>Is the aircraft on the ground?</summary>
	private bool isOnGround;

	/// <summary>Is the aircraft stalling?</summary>
	public bool isStalling;

	/// <summary>Raised when a light state changes</summary>
	public event Action<TGAircraftLight.LightTypes, bool, string> lightStateChanged;

	/// <summary>Raised when landing gear state changes</summary>
	public event Action<TGLandingGear.TGLandingGearState, int> landingGearStateChanged;

	/// <summary>Raised when flap position changes</summary>                      
	public event Action<int, string> flapStateChanged;

	/// <summary>Raised when engine state changes</summary>                     
	public event Action<TGEngine.EngineStateEnum, int> engineStateChanged;

	/// <summary>Raised when spoiler state changes</summary>                    
	public event Action<bool, string> spoilerStateChanged;

	/// <summary>Raised when aircraft is destroyed</summary>
	public event Action<bool> aircraftDestroyed;

	/// <summary>Raised when engine is damaged</summary>                    
	public event Action<TGEngineDamageManager.EngineDamageTypes, int, bool> engineDamaged;

	/// <summary>Get General Info</summary>
	public TGInstrumentsManager(TGAircraft aircraft)
	{
		// Only colliders on the "TG_GROUND" layer count as terrain for the altitude raycast and
		// the shadow placement.
		terrainMask = LayerMask.GetMask("TG_GROUND");

		this.aircraft = aircraft;
	}

	/// <summary>Updates some general information</summary>
	public void UpdateCustom()
	{
		// The ray starts 10 m above the aircraft centre so terrain slightly above the centre is
		// still hit. When nothing is hit, altitudeToTerrain and the shadow keep their previous
		// values.
		if (Physics.Raycast(aircraft.airplaneCenter.position + new Vector3(0.0f, 10.0f, 0.0f), Vector3.down, out terrainHit, 100000.0f, terrainMask, QueryTriggerInteraction.Ignore))
		{
			// Altitude is measured from the centre of gravity, not from the ray origin. A centre
			// at y=120 over a hit at y=20 gives 100 m.
			altitudeToTerrain = aircraft.centerOfGravity.myTransform.position.y - terrainHit.point.y;

			Vector3 shadowPos = terrainHit.point;

			// The shadow is lifted 5 cm above the hit point so it does not sit exactly on the
			// terrain surface.
			shadowPos.y += 0.05f;

			aircraft.shadowTransform.position = shadowPos;
			aircraft.shadowTransform.rotation = Quaternion.Euler(0.0f, GetHeadingDegrees(), 0.0f);
		}

		aircraftVelocityMagnitude = aircraft.aircraftRigidBody.velocity.magnitude;

		// The aircraft counts as grounded only if every wheel is grounded. A single wheel in the
		// air clears the flag, and an aircraft with no wheels always reads as on ground.
		isOnGround = true;

		//Check if any wheel is in the air (common used: giving minimal velocities due to wheel's jittering)
		for (int i = 0; i < aircraft.wheels.Length; i++)
		{
			if (!aircraft.wheels[i].isGrounded)
			{
				isOnGround = false;
				break;
			}
		}
	}

    #region Static Setters / Getters

    /// <summary>
    /// engineState and engineRPM are indexed by both engine and rotor, so each must have at least
    /// max(engines, rotors) entries. flapPosition must be a valid index into the trailing flap
    /// angles.
    /// </summary>
    public void SetAirplaneState(bool landingGearDown, TGEngine.EngineStateEnum[] engineState, float[] engineRPM, int flapPosition,  bool doorOpen = false)
	{
		//set the gear position
		for (int i = 0; i < aircraft.landingGears.Length; i++)
		{
			if (aircraft.landingGears[i].landingGearState != TGLandingGear.TGLandingGearState.OPEN && landingGearDown)
			{
				// The argument order is (close, immediate), so false here means open. The gear
				// only moves when it is not already in the target state.
				aircraft.landingGears[i].OpenCloseGear(false, true);
			}
			else if (aircraft.landingGears[i].landingGearState != TGLandingGear.TGLandingGearState.CLOSED && !landingGearDown)
			{
				aircraft.landingGears[i].OpenCloseGear(true, true);
			}
		}
		//set the engine on or off and its rpm
		for (int i = 0; i < aircraft.aircraftEngines.Length; i++)
		{
			aircraft.aircraftEngines[i].engineState = engineState[i];
			aircraft.aircraftEngines[i].CurrentRPM = engineRPM[i];
		}

		for (int i = 0; i < aircraft.rotors.Length; i++)
		{
			// A rotor takes the state of the engine with the same index. STARTING already counts
			// as RUNNING, and SHUTTING_DOWN already counts as OFF.
			switch (engineState[i])
			{
				case TGEngine.EngineStateEnum.UNKNOWN:
				case TGEngine.EngineStateEnum.OFF:
				case TGEngine.EngineStateEnum.SHUTTING_DOWN:
					aircraft.rotors[i].engineState = TGRotor.RotorStateEnum.OFF;
					break;
				case TGEngine.EngineStateEnum.STARTING:
				case TGEngine.EngineStateEnum.RUNNING:
					aircraft.rotors[i].engineState = TGRotor.RotorStateEnum.RUNNING;
					break;
			}

			aircraft.rotors[i].CurrentRPM = engineRPM[i];
		}

		//set the flap state
		for (int i = 0; i < aircraft.flaps.Length; i++)
		{
			aircraft.flaps[i].flapPosition = flapPosition;
			// GetFlapAngles returns an empty array when there is no trailing flap, so any
			// flapPosition would then be out of range.
			aircraft.flaps[i].desiredFlapAngle = aircraft.instrumentsManager.GetFlapAngles()[flapPosition];
		}

		aircraft.doors.SetDoorState(doorOpen);
	}

	/// <summary> Returns the aircraft's airspeed in knots </summary>
	public float GetAirspeedKnots()
	{
		return aircraftVelocityMagnitude * TGConversions.MetersPerSecondToKnots;
	}

	/// <summary> Returns the aircraft's airspeed in m/s </summary>
	public float GetAirspeedMS()
	{
		return aircraftVelocityMagnitude;
	}

	/// <summary> Returns the aircraft's airspeed in MPH </summary>
	public float GetAirspeedMPH()
	{
		return aircraftVelocityMagnitude * TGConversions.MetersPerSecondToMPH;
	}

	/// <summary> Returns the aircraft's airspeed in km/h </summary>
	public float GetAirspeedKMH()
	{
		return aircraftVelocityMagnitude * TGConversions.MetersPerSecondToKMH;
	}

	/// <summary> Returns the aircraft's altitude in 1000s of feet </summary>
	public float GetAltitudeThousandsFeet(bool fromGround = true)
	{
		// With fromGround false, the world y of the aircraft transform is used instead of the
		// terrain distance. For example, 1000 m gives about 3.28 thousand feet.
		return (fromGround ? altitudeToTerrain : aircraft.aircraftTransform.position.y) * TGConversions.MetersToFeet / 1000.0f;
	}

	/// <summary> Returns the aircraft's altitude in hundreds of feet </summary>
	public float GetAltitudeHundredsFeet(bool fromGround = true)
	{
		return (fromGround ? altitudeToTerrain : aircraft.aircraftTransform.position.y) * TGConversions.MetersToFeet / 100.0f;
	}

	/// <summary> Returns the aircraft's altitude in feet </summary>
	public float GetAltitudeFeet(bool fromGround = true)
	{
		return (fromGround ? altitudeToTerrain : aircraft.aircraftTransform.position.y) * TGConversions.MetersToFeet;
	}

	/// <summary> Returns the aircraft's altitude in m </summary>
	public float GetAltitudeMeters(bool fromGround = true)
	{
		return fromGround ? altitudeToTerrain : aircraft.aircraftTransform.position.y;
	}

	/// <summary> Returns the aircraft's angular velocity </summary>
	public float GetAngularVelocity()
	{
		return aircraft.angularVelocity;
	}

	/// <summary> Returns the aircraft's heading in degrees </summary>
	public float GetHeadingDegrees()
	{
		return aircraft.aircraftTransform.eulerAngles.y;
	}

	/// <summary> Returns the aircraft's bank angle in degrees </summary>
	public float GetBankDegrees()
	{
		// localEulerAngles.z runs from 0 to 360, so a small left bank reads near 360.
		// GetBankDegreesSigned gives a value in -180..180 instead.
		return aircraft.aircraftTransform.localEulerAngles.z;
	}

	/// <summary> Returns the aircraft's rate of climb in feet per minute </summary>
	public float GetRateOfClimbFPM()
	{
		// velocity.y is in m/s. Multiplying by 60 gives per minute, so 5 m/s comes to about 984
		// fpm.
		return aircraft.aircraftRigidBody.velocity.y * TGConversions.MetersToFeet * 60.0f;
	}

	/// <summary> Returns the aircraft's rate of climb in meters per second </summary>
	public float GetRateOfClimbMPS()
	{
		return aircraft.aircraftRigidBody.velocity.y;
	}

	/// <summary> Returns whether the aircraft is on ground </summary>
	public bool IsOnGround()
	{
		return isOnGround;
	}

	/// <summary> Returns the aircraft's bank angle in degrees</summary>
	public float GetBankDegreesSigned()
	{
		// Flattening forward onto the horizontal plane keeps the bank angle independent of pitch.
		// The sign follows the rotation of the up vector around forward.
		Vector3 forwardDir = Vector3.ProjectOnPlane(aircraft.aircraftTransform.forward, Vector3.up);
		return Vector3.SignedAngle(Vector3.ProjectOnPlane(aircraft.aircraftTransform.up, forwardDir), Vector3.up, forwardDir);
	}

	#endregion

	#region Lights

	/// <summary> Returns all the types of lights this aircraft has </summary>
	public TGAircraftLight.LightTypes[] GetLightTypes()
	{
		List<TGAircraftLight.LightTypes> lightTypesFound = new List<TGAircraftLight.LightTypes>();

		for (int i = 0; i < aircraft.lights.Length; i++)
		{
			// Each light type is added only once, in the order it is first found.
			if (!lightTypesFound.Contains(aircraft.lights[i].lightType))
			{
				lightTypesFound.Add(aircraft.lights[i].lightType);
			}
		}

		return lightTypesFound.ToArray();
	}

	/// <summary> Returns the state of a specified type of light</summary>
	public bool GetLightState(TGAircraftLight.LightTypes lightType)
	{
		for (int i = 0; i < aircraft.lights.Length; i++)
		{
			if (lightType == aircraft.lights[i].lightType)
			{
				// Only the first light of the given type decides the reported state. Other lights
				// of the same type can differ.
				return aircraft.lights[i].lightIsOn;
			}
		}

		return false;
	}

	/// <summary> Sets the state off a specified type of light</summary>
	public void SetLightState(TGAircraftLight.LightTypes lightType, bool turnOn)
	{
		for (int i = 0; i < aircraft.lights.Length; i++)
		{
			// Every light is passed the type. Each light's ActivateLights call is left to decide
			// whether the type applies to it.
			aircraft.lights[i].ActivateLights(lightType, turnOn, true);
		}
	}

	public void LightStateChanged(TGAircraftLight.LightTypes lightType, bool isOn, string name)
	{
		if (lightStateChanged != null) lightStateChanged(lightType, isOn, name);
	}
	#endregion

	#region Flaps

	public void FlapStateChanged(int position, string flapName)
	{
		if (flapStateChanged != null) flapStateChanged(position, flapName);
	}

	/// <summary>Returns an array with the aircraft's flaps possible angles</summary>
	public float[] GetFlapAngles()
	{
		for (int i = 0; i < aircraft.flaps.Length; i++)
		{
			if (aircraft.flaps[i].flapType == TGFlap.FlapType.Trailing)
			{
				// The angles come from the first trailing flap only. SetAirplaneState indexes this
				// array with the flap position.
				return aircraft.flaps[i].flapAngles;
			}
		}

		return new float[0];
	}

	/// <summary> Sets the aircraft's flap position from an array</summary>
	public void SetFlapPosition(int pos)
	{
		for (int i = 0; i < aircraft.flaps.Length; i++)
		{
			aircraft.flaps[i].SetFlapPosition(pos);
		}
	}

	/// <summary> Returns the current flap position of the first flap if present</summary>
	public int GetFlapPosition()
	{
		if (aircraft.flaps.Length > 0)
		{
			return aircraft.flaps[0].flapPosition;
		}

		return 0;
	}

	#endregion

	#region Landing gear

	public void LandingGearStateChanged(TGLandingGear.TGLandingGearState gearState, int gearIndex)
	{
		if (landingGearStateChanged != null) landingGearStateChanged(gearState, gearIndex);
	}

	/// <summary>Returns the current state of the first gear if present</summary>
	public TGLandingGear.TGLandingGearState GetLandingGearState()
	{
		if (aircraft.landingGears.Length > 0)
		{
			return aircraft.landingGears[0].landingGearState;
		}

		return TGLandingGear.TGLandingGearState.UNKNOWN;
	}

	/// <summary>Sets the state of all the aircraft's gear</summary>
	public void SetGearState(bool open)
	{
		for (int i = 0; i < aircraft.landingGears.Length; i++)
		{
			// OpenCloseGear takes a close flag, hence the negation. The call does nothing while
			// the gear is animating or on ground.
			aircraft.landingGears[i].OpenCloseGear(!open);
		}
	}

	/// <summary>Sets the state of all the aircraft's gear</summary>
	public void SetGearStateImmediate(bool open)
	{
		for (int i = 0; i < aircraft.landingGears.Length; i++)
		{
			if (aircraft.landingGears[i].landingGearState != TGLandingGear.TGLandingGearState.OPEN && open)
			{
				aircraft.landingGears[i].OpenCloseGear(false, true);
			}
			else if (aircraft.landingGears[i].landingGearState != TGLandingGear.TGLandingGearState.CLOSED && !open)
			{
				aircraft.landingGears[i].OpenCloseGear(true, true);
			}
		}
	}

	/// <summary> Returns the landing gear array </summary>
	public TGLandingGear[] GetLandingGears()
	{
		return aircraft.landingGears;
	}

	/// <summary> Returns the number of wheels that are grounded </summary>
	public int GetWheelGroundedCount()
	{
		int total = 0;

		for (int i = 0; i < aircraft.wheels.Length; i++)
		{
			total += (aircraft.wheels[i].isGrounded ? 1 : 0);
		}

		return total;
	}

	#endregion

	#region Spoilers

	public void SpoilerStateChanged(bool isOpen, string name)
	{
		if (spoilerStateChanged != null) spoilerStateChanged(isOpen, name);
	}

	/// <summary> Returns the current state of the first spoiler if present </summary>
	public bool GetSpoilerState()
	{
		if (aircraft.spoilers.Length > 0)
		{
			return aircraft.spoilers[0].isOpen;
		}

		return false;
	}

	/// <summary> Sets the state of the aircraft's spoilers </summary>
	public void SetSpoilerState(bool open)
	{
		for (int i = 0; i < aircraft.spoilers.Length; i++)
		{
			aircraft.spoilers[i].SetSpoilerPosition(open, true);
		}
	}

	/// <summary> Returns the spoilers for this aircraft </summary>
	public TGSpoiler[] GetSpoilers()
	{
		return aircraft.spoilers;
	}

	#endregion

    #region Engines

    /// <summary> Returns the rpm of a specific engine</summary>
    public float GetEngineRPM(int engineIndex)
    {
        // Out-of-range indices are clamped to the first or last engine. With no engines the upper
        // bound becomes -1, and the access fails.
        engineIndex = Mathf.Clamp(engineIndex, 0, aircraft.aircraftEngines.Length - 1);

        return aircraft.aircraftEngines[engineIndex].GetRPM();
    }

    /// <summary> Returns the rpm of the first engine</summary>
    public float GetEngineRPM()
    {
        return GetEngineRPM(0);
    }

    /// <summary> Returns engines for this aircraft</summary>
    public TGEngine[] GetEngines()
    {
        return aircraft.aircraftEngines;
    }

	public void EngineStateChanged(TGEngine.EngineStateEnum engineState, int engineIndex)
	{
		if (engineStateChanged != null) engineStateChanged(engineState, engineIndex);
	}

	/// <summary> Turns an engine on or off</summary>
	public void SwitchEngineState(int engineIndex)
	{
		// Only the upper bound is checked, so a negative index still throws.
		if (engineIndex < aircraft.aircraftEngines.Length)
		{
			aircraft.aircraftEngines[engineIndex].SwitchEngine();
		}
	}

	/// <summary> Sets the specified engine to ON or OFF</summary>
	public void SetEngineState(int engineIndex, bool state)
	{
		if (engineIndex < aircraft.aircraftEngines.Length)
		{
			//turn it off
			if (!state && aircraft.aircraftEngines[engineIndex].engineState != TGEngine.EngineStateEnum.OFF  && aircraft.aircraftEngines[engineIndex].engineState != TGEngine.EngineStateEnum.SHUTTING_DOWN)
			{
				aircraft.aircraftEngines[engineIndex].SwitchEngine();
			}
			//switch it on
			else if(state && aircraft.aircraftEngines[engineIndex].engineState != TGEngine.EngineStateEnum.RUNNING && aircraft.aircraftEngines[engineIndex].engineState != TGEngine.EngineStateEnum.STARTING)
			{
				aircraft.aircraftEngines[engineIndex].SwitchEngine();
			}
		}
	}

	/// <summary> Returns Remaining fuel count </summary>
	public float GetEngineFuelCount()
	{
		return aircraft.fuelManager.GetFuelNormalized();
	}

	/// <summary> Drops Fuel</summary>
	public bool SetEngineFuelDrop(bool drop)
	{
		return aircraft.fuelManager.SetFuelDump(drop);
	}

	/// <summary> Checks if engine can drop</summary>
	public bool CanEngineDropFuel()
	{
		return aircraft.fuelManager.CanDumpFuel();
	}

	/// <summary> Checks if autopilot is available</summary>
	public bool IsAutoPilotAvailable()
	{
		return aircraft.autoPilot.autopilot_available;
	}

	/// <summary> Checks if autothrottle is available</summary>
	public bool IsAutoPilotAutoThrottleAvailable()
	{
		return aircraft.autoPilot.autopilot_available && aircraft.autoPilot.autothrottle_available;
	}

	/// <summary> Default vertical speed in meters per second </summary>
	public float GetAutoPilotDefaultVerticalSpeed()
	{
		return aircraft.autoPilot.default_vertical_speed;
	}

	/// <summary> Sets speed control with desired km/h. Returns the desired speed. </summary>
	public float SetAutoPilotSpeedControl(bool isOn, float desiredSpeed = 0.0f)
	{
		// Zero means "hold current speed". Any other value is clamped between 0 and the maximum
		// indicated speed converted to km/h.
		if (desiredSpeed == 0)
			desiredSpeed = GetAirspeedKMH();
		else
			desiredSpeed = Mathf.Clamp(desiredSpeed, 0, aircraft.maxIndicatedSpeedKnots * TGConversions.KnotsToKMH);

		aircraft.autoPilot.SetSpeedControl(isOn, desiredSpeed);

		return desiredSpeed;
	}

	/// <summary> Sets autopilot heading control with desired heading. Returns the desired heading. </summary>
	public float SetAutoPilotHeadingControl(bool isOn, float desiredHeadingDegrees = 0.0f)
	{
		// Zero means "hold current heading". Only a single wrap is applied, so 370 becomes 10 but
		// 800 stays above 360. Exactly 360 is kept as 360.
		if (desiredHeadingDegrees == 0)
			desiredHeadingDegrees = GetHeadingDegrees();
		else if (desiredHeadingDegrees > 360)
			desiredHeadingDegrees -= 360;
		else if (desiredHeadingDegrees < 0)
			desiredHeadingDegrees += 360;

		aircraft.autoPilot.SetHeadingControl(isOn, desiredHeadingDegrees);

		return desiredHeadingDegrees;
	}

	/// <summary> Sets autopilot desired height control with desired height. Returns the desired height. </summary>
	public float SetAutoPilotDesiredHeight(bool isOn, float desiredHeightMeters = 0.0f)
	{
		// Zero means "hold current world altitude", not height above terrain. Other values are
		// clamped to 0..99999 m.
		if (desiredHeightMeters == 0)
			desiredHeightMeters = GetAltitudeMeters(false);
		else
			desiredHeightMeters = Mathf.Clamp(desiredHeightMeters, 0, 99999);

		aircraft.autoPilot.SetDesiredHeight(isOn, desiredHeightMeters);

		return desiredHeightMeters;
	}

	/// <summary> Sets autopilot vertical speed </summary>
	public float SetAutoPilotVerticalSpeed(float desiredVerticalSpeedMetersPerSecond = 0.0f)
	{
		if (desiredVerticalSpeedMetersPerSecond == 0.0f)
			desiredVerticalSpeedMetersPerSecond = GetAutoPilotDefaultVerticalSpeed();
		else
			desiredVerticalSpeedMetersPerSecond = Mathf.Clamp(desiredVerticalSpeedMetersPerSecond, 0.0f, (aircraft.maxIndicatedSpeedKnots * TGConversions.KnotsToMetersPerMinute) / 60.0f);

		aircraft.autoPilot.SetVerticalSpeed(desiredVerticalSpeedMetersPerSecond);

		return desiredVerticalSpeedMetersPerSecond;
	}

	/// <summary> Returns min and max possibly weights in kg for aircraft weight setting </summary>
	public Vector2 GetMinMaxWeightKG_UI()
	{
		return aircraft.weight_ui;
	}

	/// <summary> Returns the real min and max weights possible from the drag and mass settings on the rigidbody </summary>
	public Vector2 GetMinMaxWeightKG_RigidBody()
	{
		return aircraft.weight_RigidBody;
	}

	/// <summary> Sets the total weight of the aircraft</summary>
	public void SetWeightKG(float weight)
	{
		// The mass is clamped to weight_RigidBody, where x is the minimum and y is the maximum.
		aircraft.aircraftRigidBody.mass = Mathf.Clamp(weight, aircraft.weight_RigidBody.x, aircraft.weight_RigidBody.y);
	}

	/// <summary> Sets the current fuel amount</summary>
	public void SetFuel(float fuel)
	{
		aircraft.fuelManager.currentCapacity = fuel;
	}

	public void EngineDamageChanged(TGEngineDamageManager.EngineDamageTypes damageType, int engineIndex, bool damaged)
	{
		if (engineDamaged != null) engineDamaged(damageType, engineIndex, damaged);
	}

	public void AircraftDestroyed(bool destroyed)
	{
		if (aircraftDestroyed != null) aircraftDestroyed(destroyed);
	}
	#endregion

	#region Airplane stuff
	public bool GetAirplaneStalling()
	{
		return isStalling;
	}

	#endregion
}
