using System.Collections.Generic;
using UnityEngine;

/// <summary>Aircraft landing gear class for both Setup and Runtime. </summary>
public class TGLandingGear : MonoBehaviour
{
	/// <summary>Possible states for the landing gear controller</summary>
	public enum TGLandingGearState
	{
		/// <summary>
		/// FIXED marks gear with a zero extension or retraction time, which can never animate.
		/// </summary>
		UNKNOWN, CLOSED, OPENING, CLOSING, OPEN, FIXED
	}

	/// <summary>Gear wheel collider</summary>
	public WheelCollider myWheelCollider;

	/// <summary>Gear sphere collider</summary>
	public SphereCollider mySphereCollider;

	/// <summary>Gear animator</summary>
	public Animator myAnimation;

	/// <summary>Gear animation name</summary>
	public string animationGear;

	/// <summary>Normalized animation's position (0..1)</summary>
	public float normalizedAnimationPosition;

	/// <summary>Aircraft this gear is attached to</summary>
	public TGAircraft aircraft;

	/// <summary>Time it has elapsed on the animation</summary>
	float elapsedTime;

	/// <summary>Total time animation takes to play</summary>
	float totalTimeToanimating;

	/// <summary>True when the gear is closed</summary>
	public bool closeState;

	/// <summary>True when the gear is animating</summary>
	public bool animating;

	/// <summary>Drag that will be added/subtracted from the aircraft</summary>
	public float drag;

	/// <summary>Extension time in seconds (it's possible to enter '0' if the gear is fixed and it won't be able to retract, this time cannot be modified on runtime)</summary>
	public float extensionTime = 1.0f;

	/// <summary>Retraction time in seconds (it's possible to enter '0' if the gear is fixed and it won't be able to retract, this time cannot be modified on runtime)</summary>
	public float retractionTime = 1.0f;

	/// <summary> True when drag has been added to simulate an extended gear or false when drag has been removed to simulate the gear being retracted.</summary>
	bool addedDrag;

	/// <summary>What's the landing gear state</summary>
	public TGLandingGearState landingGearState = TGLandingGearState.UNKNOWN;

	/// <summary>Order in the landing gear list</summary>
	public int landingGearIndex;

	/// <summary>Replay data for the gear</summary>
	[HideInInspector]
	public List<TGReplayData> replayData;

	/// <summary>
	/// -1 means there is no pending replay event.
	/// </summary>
	int nextReplayIndex = -1;

	/// <summary>Initializes the gear to its starting data</summary>
	public void StartCustom()
	{
		// The replay always starts with an "open" event at time 0, so FindPreviousEvent has an
		// entry to return at any replay time.
		replayData = new List<TGReplayData>()
		{
			new TGReplayData() 
			{ 
				time = 0.0f, 
				eventData = new int[] { 1 } 
			} 
		};

		// The animator parameter name is derived from the object name. For example, "wheel_main_L"
		// becomes "gear_L".
		animationGear = name.Replace("wheel_main", "gear");

		//add drag if gear is down and locked
		if (IsDownAndLocked())
		{
			AddDrag(true);
		}
	}

	/// <summary>Changes the gear state</summary> 
	public void SetLandingGearState(TGLandingGearState newState)
	{
		//check if time is 0 (animation unavailable in this case)
		if (extensionTime == 0 || retractionTime == 0)
		{
			// A zero time in either direction forces FIXED, whatever state was requested.
			newState = TGLandingGearState.FIXED;
		}

		landingGearState = newState;
		// Listeners are notified on every call, even when the state is unchanged.
		aircraft.instrumentsManager.LandingGearStateChanged(newState, landingGearIndex);
	}

	/// <summary> Updates the gear animation when it's animating</summary> 
	public void UpdateCustom(float deltaTime)
	{
		if (animating)
		{
			//closing, count up
			if (closeState)
				elapsedTime += deltaTime;
			//opening/deploying, count down
			else
				elapsedTime -= deltaTime;

			// Extension counts down from extensionTime to 0, and retraction counts up, so 0 is
			// fully down and 1 is fully up.
			normalizedAnimationPosition = elapsedTime / totalTimeToanimating;

			myAnimation.SetFloat(animationGear, normalizedAnimationPosition);

			//animation finished
			if (elapsedTime < 0 || elapsedTime > totalTimeToanimating)
			{
                if (aircraft.isPlayer)
                {
                    //disable physics of the gear when retracted
                    Vector3 readVelocity = aircraft.aircraftRigidBody.velocity;
                    Vector3 readAngularVelocity = aircraft.aircraftRigidBody.angularVelocity;

                    myWheelCollider.enabled = !closeState;
                    mySphereCollider.enabled = !closeState;

                    aircraft.aircraftRigidBody.velocity = readVelocity;
                    aircraft.aircraftRigidBody.angularVelocity = readAngularVelocity;

                    // A tiny torque is applied to the wheel after the collider change.
                    myWheelCollider.motorTorque = 0.00001f;
                }

                if (closeState)
				{
					AddDrag(false);

					SetLandingGearState(TGLandingGearState.CLOSED);
				}
				else
				{
					AddDrag(true);

					SetLandingGearState(TGLandingGearState.OPEN);

				}

				animating = false;
			}
		}

		//open/close gear
		if (aircraft.isPlayer && aircraft.inputManager.GetInput(TGControllerSurface.LANDING_GEAR) > 0.0f)
		{
			OpenCloseGear(!closeState);

			// This fires a second notification on top of the one from SetLandingGearState, even
			// when OpenCloseGear returned early.
			aircraft.instrumentsManager.LandingGearStateChanged(landingGearState, landingGearIndex);
		}
	}

	/// <summary>Returns true when the gear is down and locked</summary> 
	public bool IsDownAndLocked()
	{
		// This query also writes the state and raises a change event.
		bool isDownLocked = !animating && !closeState;

		SetLandingGearState(isDownLocked ? TGLandingGearState.OPEN : TGLandingGearState.CLOSED);

		return isDownLocked;
	}

	/// <summary>Opens/Closes the landing gear state</summary>
	public void OpenCloseGear(bool close, bool immediate = false, bool recordReplay = true)
	{
		// Requests are ignored while the gear is moving, while on ground, or for fixed gear, and
		// then no replay event is recorded.
		if (animating || aircraft.instrumentsManager.IsOnGround() || retractionTime == 0 || extensionTime == 0)
		{
			return;
		}

		//set gear animating and open/close state
		animating = true;
		closeState = close;

		//change the gear state
		SetLandingGearState(closeState ? TGLandingGearState.CLOSING : TGLandingGearState.OPENING);

        if (recordReplay)
		{
			replayData.Add(new TGReplayData() { time = aircraft.flightUpdateTime, eventData = close ? new int[1] { 0 } : new int[1] { 1 } });
		}

		//retraction
		if (closeState)
		{
			if (immediate)
			{
				// A huge elapsed time makes the next update overshoot and finish the retraction at
				// once.
				elapsedTime = 1000000.0f; //to make the animation end on next update
			}
			else
			{
				//start of animation
				elapsedTime = 0.0f;

				aircraft.soundsManager.PlayGearUpSound(0);
			}

			totalTimeToanimating = retractionTime;
		}
		//extension
		else
		{
			if (immediate)
			{
				// Starting at 0 for extension makes the next update's countdown go below 0, so the
				// gear finishes at once.
				elapsedTime = 0;
			}
			else
			{
				elapsedTime = extensionTime;

				aircraft.soundsManager.PlayGearDownSound(0);
			}

			totalTimeToanimating = extensionTime;
		}
	}

	/// <summary>Updates the animation in replay mode</summary>
	public void UpdateReplayTime(float deltaTime)
	{
		UpdateCustom(deltaTime);

		//check for next data
		if (nextReplayIndex != -1)
		{
			//time to do next action
			if(replayData[nextReplayIndex].time < aircraft.replayTime)
			{
				// eventData 1 means open and 0 means close.
				OpenCloseGear(!(replayData[nextReplayIndex].eventData[0] == 1), false, false);

				if (replayData.Count > nextReplayIndex + 1)
				{
					nextReplayIndex++;
				}
				else
				{
					nextReplayIndex = -1;
				}
			}
		}
	}

	/// <summary>Sets the gear in the corresponding state to this replay's time</summary>
	public void SetReplayTime()
	{
		if (landingGearState == TGLandingGearState.FIXED || landingGearState == TGLandingGearState.UNKNOWN)
		{
			return;
		}

		// This assumes the returned index is valid, because it is used directly on replayData.
		int lastOpenOrCloseGearCommand = TGReplayData.FindPreviousEvent(replayData, aircraft.replayTime);

		//set next event index if there's more data
		if (replayData.Count > lastOpenOrCloseGearCommand + 1)
		{
			nextReplayIndex = lastOpenOrCloseGearCommand + 1;
		}
		else
		{
			nextReplayIndex = -1;
		}

		//set directionality of animation
		closeState = !(replayData[lastOpenOrCloseGearCommand].eventData[0] == 1);

		animating = true;

		//open
		if (!closeState)
		{
			SetLandingGearState(TGLandingGearState.OPENING);

			totalTimeToanimating = extensionTime;

			//going to the first command in the replay
			if (lastOpenOrCloseGearCommand == 0)
			{
				elapsedTime = 0;
			}
			else
			{
				// Seeking starts the animation partway through by the time elapsed since the
				// event. For example, if the event was 0.3 s ago with an extension time of 1 s,
				// elapsed is 0.7.
				elapsedTime = extensionTime - (aircraft.replayTime - replayData[lastOpenOrCloseGearCommand].time);
				aircraft.soundsManager.PlayGearDownSound(aircraft.replayTime - replayData[lastOpenOrCloseGearCommand].time);
			}
		}
		else
		{
			SetLandingGearState(TGLandingGearState.CLOSING);

			totalTimeToanimating = retractionTime;

			//going to the first command in the replay
			if (lastOpenOrCloseGearCommand == 0)
			{
				// Seeking to the first command jumps straight to the end state with no sound.
				elapsedTime = 1000000.0f; //to make the animation end on the next update
			}
			else
			{
				elapsedTime = (aircraft.replayTime - replayData[lastOpenOrCloseGearCommand].time);
				aircraft.soundsManager.PlayGearUpSound(aircraft.replayTime - replayData[lastOpenOrCloseGearCommand].time);
			}
		}
	}

	/// <summary>Adds the gear's drag to the aircraft's rigidbody when extended, or removes it when retracted (player aircraft only).</summary> 
	private void AddDrag(bool add)
	{
		if (aircraft.isPlayer)
		{
			// addedDrag keeps the drag from being added or removed twice, so repeated calls leave
			// rigidbody.drag unchanged.
			if (add && !addedDrag)
			{
				aircraft.aircraftRigidBody.drag += drag;

				addedDrag = true;
			}
			else if (!add && addedDrag)
			{
				aircraft.aircraftRigidBody.drag -= drag;

				addedDrag = false;
			}
		}
	}
}
