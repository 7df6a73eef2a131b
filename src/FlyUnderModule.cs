/*
 * Mirrors the fly-over check with a ceiling instead: the aircraft must stay at or below
 * maxAltitude feet. A fail counter grows while above it and fails the mission after
 * maxTimeWrongPosition. Without persist, the module completes after missionTime seconds spent at a
 * legal height. With persist, it completes immediately and keeps checking.
 */
using UnityEngine;

public class FlyUnderModule : Module
{
	public float maxAltitude;

	public float missionTime;

	public float maxTimeWrongPosition;

	public bool persist;

	private float missionCounter;

	private float failCounter;

	public FlyUnderModule()
	{
		this.moduleName = "Fly Under";
	}

	public override void Initialize()
	{
		base.Initialize();
		if (this.persist)
		{
			Mission.Instance.AddPersistent(this);
			Mission.Instance.OnModuleComplete(true, false);
		}
	}

	private void Update()
	{
		if (!this.initialized)
		{
			return;
		}
		if (GameManager.instance.aircraft.instrumentsManager.GetAltitudeFeet(true) > this.maxAltitude)
		{
			Debug.Log("Your altitude is too high!");
			this.failCounter += Time.deltaTime;
		}
		else
		{
			this.failCounter = 0f;
			// Legal time accumulates across interruptions, so brief climbs above the ceiling pause
			// progress but do not erase it.
			this.missionCounter += Time.deltaTime;
		}
		if (this.failCounter > this.maxTimeWrongPosition)
		{
			Mission.Instance.OnMissionFailed(false);
		}
		if (!this.persist && this.missionCounter > this.missionTime)
		{
			Mission.Instance.OnModuleComplete(false, false);
		}
	}
}
