/*
 * Makes the player accompany one FSWayPointFollow target along a path built from pathParent.
 * ModuleAwake builds the path, prepares any child TGAircraft and gives the target its path, and
 * Initialize then starts the target and listens for onPathEnded. The module completes when the
 * target finishes its path. While escorting is set, it fails the mission once the player stays
 * farther than maxDistanceFromTarget for longer than maxTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EscortingModule : Module
{
	[HideInInspector]
	public Transform player;

	public FSWayPointFollow target;

	public Transform pathParent;

	[Range(1f, 10f)]
	public int pathResolution;

	public const float pathPointDistance = 250f;

	public float maxDistanceFromTarget;

	public float maxTime;

	[HideInInspector]
	public List<Vector3> pathPoints = new List<Vector3>();

	private float sqrDistanceFromTarget;

	private float sqrMaxDistance;

	private float counter;

	public bool escorting = true;

	public bool gizmos;

	public EscortingModule()
	{
		this.moduleName = "Escorting";
	}

	public override void ModuleAwake()
	{
		base.ModuleAwake();
		// If the path is empty, the method returns before the aircraft setup and before the target
		// gets a path.
		this.pathPoints = Catmul.GetPathPoints(this.pathParent, pathPointDistance, this.pathResolution, false);
		if (this.pathPoints.Count == 0)
		{
			Debug.LogError("Nenhum Path encontrado. Verifique o modulo Escorting.");
			return;
		}
		// A child TGAircraft is loaded, started with its gear retracted and added to the scene's
		// aircraft list, so it is treated like the other aircraft on the scene.
		TGAircraft aircraft = base.GetComponentInChildren<TGAircraft>();
		if (aircraft)
		{
			aircraft.aircraftConfig.LoadTexture(0, false, false, false);
			aircraft.StartCustom(false);
			aircraft.SetVolumes(GameManager.MaxAircraftVolume, GameManager.MaxAircraftVolume);
			GameManager.instance.allAircraftsOnScene.Add(aircraft);
			aircraft.instrumentsManager.SetGearState(false);
		}
		this.target.SetPath(this.pathPoints);
	}

	public override void Initialize()
	{
		base.Initialize();
		this.player = GameManager.AircraftTransform;
		// The squared limit lets Update compare against sqrMagnitude without a square root.
		this.sqrMaxDistance = this.maxDistanceFromTarget * this.maxDistanceFromTarget;
		this.target.Initialize(0f);
		this.target.onPathEnded += new Action(this.OnTargetPathEnded);
		if (this.escorting)
		{
			Mission.Instance.ToggleShowWaypointTarget(true);
		}
		Debug.Log("Escort the target...");
	}

	private void Update()
	{
		if (!this.initialized)
		{
			return;
		}
		// The counter keeps growing while the player is too far away, and resets to 0 on any frame
		// spent within range.
		this.sqrDistanceFromTarget = (this.target.MyTransform.position - this.player.position).sqrMagnitude;
		if (this.sqrDistanceFromTarget > this.sqrMaxDistance)
		{
			this.counter += Time.deltaTime;
		}
		else
		{
			this.counter = 0f;
		}
		// With escorting off, the counter still runs but never fails the mission.
		if (this.counter > this.maxTime && this.escorting)
		{
			Mission.Instance.OnMissionFailed(false);
		}
	}

	private void OnTargetPathEnded()
	{
		Mission.Instance.OnModuleComplete(false, false);
	}

	private void OnDrawGizmos()
	{
		if (!this.gizmos || Application.isPlaying)
		{
			return;
		}
		this.pathPoints = Catmul.GetPathPoints(this.pathParent, pathPointDistance, this.pathResolution, false);
		if (this.pathPoints == null || this.pathPoints.Count == 0)
		{
			return;
		}
		Gizmos.color = Color.black;
		Gizmos.DrawCube(this.pathPoints[0], Vector3.one * 5f);
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(this.pathPoints[this.pathPoints.Count - 1], 5f);
		Gizmos.color = Color.yellow;
		for (int i = 0; i < this.pathPoints.Count; i++)
		{
			if (this.pathPoints.Count > 1 && i < this.pathPoints.Count - 1)
			{
				Gizmos.DrawLine(this.pathPoints[i], this.pathPoints[i + 1]);
			}
		}
	}

	public override void Stop()
	{
		base.Stop();
		// A target that is not being escorted is hidden when the module stops, while an escorted
		// one stays active.
		if (!this.escorting)
		{
			this.target.gameObject.SetActive(false);
		}
		this.target.onPathEnded -= new Action(this.OnTargetPathEnded);
		Mission.Instance.ToggleShowWaypointTarget(false);
	}
}
