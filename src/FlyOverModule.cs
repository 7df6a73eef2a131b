/*
 * Requires the aircraft to stay at or above minAltitude feet. Time below it builds a fail counter
 * that resets on climbing back, and the mission fails once it passes maxTimeWrongPosition. Without
 * persist, the module completes after missionTime seconds spent at a legal height. With persist,
 * it completes at once and keeps enforcing the floor as a persistent module.
 */
using UnityEngine;

public class FlyOverModule : Module
{
	public float minAltitude;

	public float missionTime;

	public float maxTimeWrongPosition;

	public bool persist;

	private float missionCounter;

	private float failCounter;

	public FlyOverModule()
	{
		this.moduleName = "Fly Over";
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
		if (GameManager.instance.aircraft.instrumentsManager.GetAltitudeFeet(true) < this.minAltitude)
		{
			Debug.Log("Your altitude is too low!");
			this.failCounter += Time.deltaTime;
		}
		else
		{
			this.failCounter = 0f;
			// Mission time builds only while the altitude is legal, and it is not reset by dips
			// below the floor.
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
