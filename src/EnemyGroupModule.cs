/*
 * Runs a combat objective over the FSWayPointFollow children of this object, which it splits into
 * allies and enemies by their ally flag. ModuleAwake builds paths from "Path" children and hands
 * them out, and Initialize subscribes to kill events, so Awake must run first. Each enemy kill
 * updates the "Destroyed" counter, and the module completes once the kill count reaches the enemy
 * count. Any ally death fails the mission, and so does staying beyond maxDistanceFromEnemies of
 * groupCenter for longer than failTime. Each frame, Update also refreshes the HUD target to the
 * nearest enemy in front of the player's aircraft.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyGroupModule : Module
{
	[HideInInspector]
	public Transform NearestTarget;
	/// <summary>
	/// Never read in the shown code; GetClosestEnemy takes its own Targets parameter instead.
	/// </summary>
	private Transform[] Targets;
	public Transform groupCenter;

	[Range(1f, 10f)]
	public int pathResolution;

	public const float pathPointDistance = 250f;

	private List<List<Vector3>> paths = new List<List<Vector3>>();

	public float maxDistanceFromEnemies = 5000f;

	public float failTime = 30f;

	/// <summary>
	/// Range, in world units, inside which GetClosestEnemy still returns a target; Initialize
	/// lowers it to 1000 when flyingTargets is set.
	/// </summary>
	private float distanceThreshold = 3000f;

	private FSWayPointFollow[] allies;

	private FSWayPointFollow[] enemies;

	private int kills;

	private Transform myTransform;

	public bool isAnimation;

	public bool hudTargetAlwaysOn;

	public bool flyingTargets;

	public bool gizmos;

	private FSTargetHUD hudTarget;

	private EquipMissilesModuleExtension equipMissiles;

	private float TimerToGetNewTarget;

	private const float DelayToGetNewTarget = 1f;

	/// <summary>
	/// Squared form of maxDistanceFromEnemies, so that Update can compare against sqrMagnitude
	/// without a square root.
	/// </summary>
	private float sqrDistanceFromEnemies;

	private float distanceTimer;

	private float distanceWarningTimer;

	private bool outOfBattleZone;

	public EnemyGroupModule()
	{
		this.moduleName = "Enemy Group";
	}

	public override void ModuleAwake()
	{
		base.ModuleAwake();
		this.hudTarget = UnityEngine.Object.FindObjectOfType<FSTargetHUD>();
		this.equipMissiles = base.GetComponent<EquipMissilesModuleExtension>();
		this.myTransform = base.transform;
		if (this.groupCenter == null)
		{
			this.groupCenter = this.myTransform;
		}
		// The search includes inactive children only if GetComponentsInChildren's default applies,
		// which skips inactive objects.
		FSWayPointFollow[] componentsInChildren = base.transform.GetComponentsInChildren<FSWayPointFollow>();
		List<FSWayPointFollow> allyList = new List<FSWayPointFollow>();
		List<FSWayPointFollow> enemyList = new List<FSWayPointFollow>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i].ally)
			{
				allyList.Add(componentsInChildren[i]);
			}
			else
			{
				enemyList.Add(componentsInChildren[i]);
			}
		}
		this.allies = new FSWayPointFollow[allyList.Count];
		for (int j = 0; j < allyList.Count; j++)
		{
			this.allies[j] = allyList[j];
		}
		this.enemies = new FSWayPointFollow[enemyList.Count];
		for (int k = 0; k < enemyList.Count; k++)
		{
			this.enemies[k] = enemyList[k];
		}
		// With no enemies, the method returns before any paths are built and before
		// sqrDistanceFromEnemies is set.
		if (this.enemies.Length == 0)
		{
			Debug.LogError("Nenhum inimigo encontrado. Verifique o modulo Enemy Group");
			return;
		}
		this.kills = 0;
		for (int l = 0; l < this.myTransform.childCount; l++)
		{
			Transform child = this.myTransform.GetChild(l);
			// Paths are collected in child order, and that order decides which vehicle gets which
			// path in SetPath.
			if (child.name.StartsWith("Path"))
			{
				this.paths.Add(Catmul.GetPathPoints(child, pathPointDistance, this.pathResolution, false));
			}
		}
		// Allies and enemies are both indexed from 0, so ally 0 and enemy 0 follow the same
		// paths[0].
		this.SetPath(this.allies);
		this.SetPath(this.enemies);
		if (this.paths.Count == 0)
		{
			Debug.Log("Nenhum Path encontrado. Os inimigos ficarão parados.");
		}
		this.sqrDistanceFromEnemies = this.maxDistanceFromEnemies * this.maxDistanceFromEnemies;
	}

	public override void Initialize()
	{
		base.Initialize();
		Mission.Instance.SetActiveEnemyGroup(this);
		for (int i = 0; i < this.enemies.Length; i++)
		{
			if (!this.isAnimation)
			{
				// In animation mode no kill handlers are attached, so kills never count and allies
				// dying never fails the mission.
				this.enemies[i].onEnemyKilled += new Action(this.OnConfirmedKill);
			}
			this.enemies[i].Initialize(0f);
		}
		for (int j = 0; j < this.allies.Length; j++)
		{
			if (!this.isAnimation)
			{
				this.allies[j].onAllyKilled += new Action(this.OnAllyKilled);
			}
			this.allies[j].Initialize(0f);
		}
		if (this.isAnimation)
		{
			// Animation mode registers the group as persistent and reports completion at once, so
			// the mission moves on while the vehicles keep flying.
			Mission.Instance.AddPersistent(this);
			Mission.Instance.OnModuleComplete(true, false);
		}
		else
		{
			this.equipMissiles.Initialize();
			GameManager.ChatBox.showBox("Destroyed: 0/" + this.enemies.Length);
			if (this.hudTargetAlwaysOn)
			{
				LandingHelper.Instance.SetTargetActive(true, true, false);
				LandingHelper.Instance.SetTargetPosition(this.groupCenter);
			}
		}
		if (this.flyingTargets)
		{
			// Set after Initialize's other steps; GetClosestEnemy squares this value on every
			// call, so the change takes effect on the next retarget.
			this.distanceThreshold = 1000f;
		}
	}

	public override void Stop()
	{
		base.Stop();
		this.equipMissiles.Stop();
		LandingHelper.Instance.SetTargetActive(false, true, true);
		Mission.Instance.SetActiveEnemyGroup(null);
		// Only animation groups are hidden here; in a combat group the vehicles stay active after
		// the module stops.
		if (this.isAnimation)
		{
			for (int i = 0; i < this.enemies.Length; i++)
			{
				this.enemies[i].gameObject.SetActive(false);
			}
			for (int j = 0; j < this.allies.Length; j++)
			{
				this.allies[j].gameObject.SetActive(false);
			}
		}
		GameManager.ChatBox.hideBox();
		this.hudTarget.ToggleTarget(false, Vector3.zero);
	}

	private void OnDestroy()
	{
		if (this.isAnimation)
		{
			return;
		}
		for (int i = 0; i < this.enemies.Length; i++)
		{
			// Removing a freshly created delegate works because delegates compare equal when they
			// share the same target and method.
			this.enemies[i].onEnemyKilled -= new Action(this.OnConfirmedKill);
		}
		for (int j = 0; j < this.allies.Length; j++)
		{
			this.allies[j].onAllyKilled -= new Action(this.OnAllyKilled);
		}
	}

	public void OnAllyKilled()
	{
		if (!this.initialized)
		{
			return;
		}
		MonoBehaviour.print("-ALLY DESTROYED-");
		Mission.Instance.OnMissionFailed(false);
	}

	public void OnConfirmedKill()
	{
		if (!this.initialized)
		{
			return;
		}
		this.kills++;
		MonoBehaviour.print("-ENEMY DESTROYED-");
		GameManager.ChatBox.showBox(string.Concat(new object[]
		{
			"Destroyed: ",
			this.kills,
			"/",
			this.enemies.Length
		}));
		// Example: with 4 enemies, the fourth confirmed kill makes kills 4 and completes the
		// module.
		if (this.kills >= this.enemies.Length)
		{
			MonoBehaviour.print("-ENEMY GROUP DESTROYED-");
			Mission.Instance.OnModuleComplete(false, false);
		}
	}

	private void Update()
	{
		if (!this.initialized || this.isAnimation)
		{
			return;
		}
		// The target search runs at most about once per second, but the HUD marker follows the
		// cached NearestTarget's position every frame.
		this.TimerToGetNewTarget += Time.deltaTime;
		if (this.TimerToGetNewTarget > DelayToGetNewTarget)
		{
			this.TimerToGetNewTarget = 0f;
			this.NearestTarget = this.GetClosestEnemy(this.enemies);
		}
		if (this.NearestTarget != null)
		{
			this.hudTarget.ToggleTarget(true, this.NearestTarget.position);
		}
		else
		{
			this.hudTarget.ToggleTarget(false, Vector3.zero);
		}
		// Both timers grow only while the aircraft stays outside the allowed radius, and they
		// reset as soon as it comes back in.
		if ((GameManager.instance.aircraft.transform.position - this.groupCenter.position).sqrMagnitude > this.sqrDistanceFromEnemies)
		{
			this.distanceTimer += Time.deltaTime;
			this.distanceWarningTimer += Time.deltaTime;
		}
		else
		{
			this.distanceTimer = 0f;
			this.distanceWarningTimer = 0f;
		}
		// 9000000 is 3000 squared, so the battle-zone flag clears within 3000 units of
		// groupCenter, a radius separate from maxDistanceFromEnemies.
		if (this.outOfBattleZone && (GameManager.instance.aircraft.transform.position - this.groupCenter.position).sqrMagnitude < 9000000f)
		{
			this.outOfBattleZone = false;
			if (!this.hudTargetAlwaysOn)
			{
				LandingHelper.Instance.SetTargetActive(false, true, true);
			}
		}
		// Once distanceTimer passes failTime, OnMissionFailed is called on every later frame until
		// something stops this Update.
		if (this.distanceTimer > this.failTime)
		{
			Mission.Instance.OnMissionFailed(false);
		}
		// The warning repeats every 3 seconds while the aircraft is out of range. It also points
		// the landing helper at groupCenter unless that marker is already always on.
		if (this.distanceWarningTimer > 3f)
		{
			this.distanceWarningTimer = 0f;
			Mission.Instance.Feedback.AddMessage(new MissionFeedbackMessage(base.GetInstanceID(), "You are getting too far from the enemies. Go back to the battle area."));
			if (!this.hudTargetAlwaysOn)
			{
				LandingHelper.Instance.SetTargetActive(true, true, false);
				LandingHelper.Instance.SetTargetPosition(this.groupCenter);
			}
			this.outOfBattleZone = true;
		}
	}

	/// <summary>
	/// Vehicle i takes paths[i]. When there are more vehicles than paths, the extra ones take
	/// paths[0]. Example: with 2 paths and 4 vehicles, the assignment is 0, 1, 0, 0. If there are
	/// no paths, vehicles get none and stay where they are.
	/// </summary>
	private void SetPath(FSWayPointFollow[] vehicles)
	{
		if (this.paths.Count == 0)
		{
			return;
		}
		List<Vector3> path = new List<Vector3>();
		for (int i = 0; i < vehicles.Length; i++)
		{
			if (i >= this.paths.Count)
			{
				path = this.paths[0];
			}
			else
			{
				path = this.paths[i];
			}
			vehicles[i].SetPath(path);
		}
	}

	/// <summary>
	/// Chooses the nearest live target that lies within 30 degrees of the aircraft's forward
	/// direction. It then keeps it only if it is also within distanceThreshold. Example: with a
	/// threshold of 1000, a target 1200 units straight ahead is found but rejected, and the method
	/// returns null.
	/// </summary>
	private Transform GetClosestEnemy(FSWayPointFollow[] Targets)
	{
		float sqrThreshold = this.distanceThreshold * this.distanceThreshold;
		if (Targets.Length <= 0)
		{
			return null;
		}
		Transform result = null;
		float closestSqrDistance = float.PositiveInfinity;
		Vector3 position = GameManager.instance.aircraft.transform.position;
		for (int i = 0; i < Targets.Length; i++)
		{
			if (Targets[i] != null)
			{
				if (!Targets[i].IsDestroyed)
				{
					Vector3 toTarget = Targets[i].MyTransform.position - position;
					float sqrMagnitude = toTarget.sqrMagnitude;
					Vector3 aircraftToTarget = Targets[i].MyTransform.position - GameManager.instance.aircraft.aircraftTransform.position;
					float angle = Vector3.Angle(GameManager.instance.aircraft.aircraftTransform.forward, aircraftToTarget);
					if (sqrMagnitude < closestSqrDistance && angle < 30f)
					{
						closestSqrDistance = sqrMagnitude;
						result = Targets[i].MyTransform;
					}
				}
			}
		}
		if (result != null && (result.position - position).sqrMagnitude < sqrThreshold)
		{
			return result;
		}
		return null;
	}

	private void OnDrawGizmos()
	{
		// Draws only in the editor while not playing, rebuilding the paths from the "Path"
		// children on every draw so edits show at once.
		if (!this.gizmos || Application.isPlaying)
		{
			return;
		}
		if (this.myTransform == null)
		{
			this.myTransform = base.transform;
		}
		List<List<Vector3>> gizmoPaths = new List<List<Vector3>>();
		for (int i = 0; i < this.myTransform.childCount; i++)
		{
			Transform child = this.myTransform.GetChild(i);
			if (child.name.StartsWith("Path"))
			{
				gizmoPaths.Add(Catmul.GetPathPoints(child, pathPointDistance, this.pathResolution, false));
			}
		}
		List<Vector3> path = new List<Vector3>();
		for (int j = 0; j < gizmoPaths.Count; j++)
		{
			path.Clear();
			path = gizmoPaths[j];
			if (path == null)
			{
				return;
			}
			Gizmos.color = Color.black;
			// The start of each path is marked with a black cube and its end with a green sphere,
			// and yellow lines join consecutive points.
			Gizmos.DrawCube(path[0], Vector3.one * 5f);
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(path[path.Count - 1], 5f);
			Gizmos.color = Color.yellow;
			for (int k = 0; k < path.Count; k++)
			{
				if (path.Count > 1 && k < path.Count - 1)
				{
					Gizmos.DrawLine(path[k], path[k + 1]);
				}
			}
		}
	}
}
