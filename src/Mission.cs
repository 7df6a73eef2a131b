/*
 * Runs a mission as an ordered list of Module children, one active at a time. StartCustom finds
 * the feedback UI and calls InitMission, which refreshes the list, awakes every module and starts
 * from index -1. Each OnModuleComplete fires the current module's callback, stops it unless told
 * not to, and initializes the next one. Once the list runs out, it records completion in
 * PlayerPrefs. The static Instance is set in Awake and is used by modules to report progress and
 * to register persistent modules, a background cinematic and the active enemy group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mission : MonoBehaviour
{
    public enum Category
    {
        Private, Commercial, Exhibition, War, Helicopter
    }

    /// <summary>
    /// Points to the Mission that ran Awake most recently and is cleared in OnDestroy only if it
    /// still points to this one.
    /// </summary>
    public static Mission Instance;

    public string city;

    /// <summary>
    /// Position of the active module: -1 before the first one starts and modules.Count after the
    /// last one completes.
    /// </summary>
    public int index;
    public List<Module> modules;

    public delegate void onMissionCompleted();
    public onMissionCompleted OnMissionEnded;

    EnemyGroupModule activeEnemyGroup;

    /// <summary>
    /// Only one background cinematic is tracked, and registering a new one replaces the reference
    /// without stopping the old one.
    /// </summary>
    Module currentCinematic;

    List<Module> persistentModules = new List<Module>();

    public MissionFeedbackUI Feedback;

    /// <summary>
    /// Reads through Instance, so it needs a live Mission.
    /// </summary>
    public static float MissionTime { get { return Instance.missionTime; } }
    private bool updateTime;
    public float missionTime;

    private void Awake()
    {
        Instance = this;
    }

    private void InitMission()
    {
        UpdateList();

        updateTime = true;
        missionTime = 0;
        //Module awake vai configurando cada módulo
        for (int i = 0; i < modules.Count; i++)
        {
            modules[i].ModuleAwake();
        }

        persistentModules.Clear();

        index = -1; //Deixa o índice em -1 para começar a missão corretamente
        OnModuleComplete();
    }

    ///<summary> Usado para iniciar a missão pelo GameManager </summary>
    public void StartCustom()
    {
        Feedback = FindObjectOfType<MissionFeedbackUI>();
        InitMission();
    }

    private void Update()
    {
        if (updateTime)
        {
            missionTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Coloca um módulo pra ser encerrado manualmente, por exemplo um módulo de perseguir em que no fim a missão falha pela distância/tempo
    /// </summary>
    /// <param name="module"></param>
    public void AddPersistent(Module module)
    {
        // Persistent modules are stopped only through ClearPersistent, which OnMissionFailed
        // calls.
        persistentModules.Add(module);
    }

    public void ClearPersistent()
    {
        for (int i = 0; i < persistentModules.Count; i++)
        {
            persistentModules[i].Stop();
        }
        persistentModules.Clear();
    }

    public void AddBackgroundCinematic(Module cinematicModule)
    {
        currentCinematic = cinematicModule;
    }

    public void StopBackgroundCinematic()
    {
        // The reference is kept after stopping, so later calls call Stop on the same module again.
        if (currentCinematic != null)
            currentCinematic.Stop();
    }

    public EnemyGroupModule GetActiveEnemyGroup()
    {
        return activeEnemyGroup;
    }

    public void SetActiveEnemyGroup(EnemyGroupModule enemyGroupModule)
    {
        activeEnemyGroup = enemyGroupModule;
    }

    /// <summary>
    /// Stops the current module and sets index one below the target, so the increment in
    /// OnModuleComplete lands on the target. That call also fires the callback of the module just
    /// before the target and stops it. For example, Jump(5) from index 2 stops module 2, then fires
    /// module 4's callback and stops it, then initializes module 5.
    /// </summary>
    public void Jump(int targetIndex)
    {
        modules[index].Stop();
        index = targetIndex - 1;
        OnModuleComplete();
    }

    public void ToggleShowWaypointTarget(bool showTarget = true)
    {
        int waypointIndex = -1;
        string moduleString = string.Empty;
        // The search starts at the current module, and the first module with a matching name is
        // the one shown.
        for (int i = index; i < modules.Count; i++)
        {
            if (modules[i].moduleName == "Waypoint" || modules[i].moduleName == "Landing" || modules[i].moduleName == "Landing On Vehicle" || modules[i].moduleName == "Escorting" || modules[i].moduleName == "Enemy Group")
            {
                moduleString = modules[i].moduleName;
                waypointIndex = i;
                break;
            }
        }

        // The target is hidden when showTarget is false or when no matching module remains.
        if (showTarget &&  waypointIndex != -1)
        {
            //LANDING WAYPOINT MODULE
            if (moduleString == "Waypoint")
            {
                WaypointModule module = modules[waypointIndex] as WaypointModule;
                LandingHelper.Instance.SetTargetActive(true, module.hideSquare);
                LandingHelper.Instance.SetTargetPosition(module.transform.position);
            }
            //LANDING ON VEHICLE MODULE
            if (moduleString == "Landing On Vehicle")
            {
                LandingOnVehicleModule module = modules[waypointIndex] as LandingOnVehicleModule;

                LandingHelper.Instance.SetTargetActive(true, true, false);
                LandingHelper.Instance.SetTargetPosition(module.vehicleTransform);
            }
            //LANDING MODULE
            if (moduleString == "Landing")
            {
                LandingHelper.Instance.SetTargetActive(true);
                LandingHelper.Instance.SetTargetPosition(modules[waypointIndex].transform.position);
            }
            //ESCORTING MODULE
            if (moduleString == "Escorting")
            {
                EscortingModule module = modules[waypointIndex] as EscortingModule;
                LandingHelper.Instance.SetTargetActive(true, true, false);
                LandingHelper.Instance.SetTargetPosition(module.target.MyTransform);
            }
            //ENEMY GROUP MODULE
            if (moduleString == "Enemy Group")
            {
                EnemyGroupModule module = modules[waypointIndex] as EnemyGroupModule;
                LandingHelper.Instance.SetTargetActive(true, true, false);
                LandingHelper.Instance.SetTargetPosition(module.groupCenter);
            }
        }
        else
        {
            LandingHelper.Instance.SetTargetActive(false);
        }
    }

    /// <summary>
    /// preventStop leaves the finished module initialized so it keeps updating in the background.
    /// preventModuleComplete skips its callback.
    /// </summary>
    public void OnModuleComplete(bool preventStop = false, bool preventModuleComplete = false)
    {
        if (index >= 0)
        {
            if (modules[index].OnModuleComplete != null && !preventModuleComplete)
                modules[index].OnModuleComplete();
            if (!preventStop)
                modules[index].Stop();
        }

        index++;


        //Se ainda tem módulo pra começar...
        if (index < modules.Count)
        {
            modules[index].Initialize();
        }
        else
        {   //Se chegou no último módulo e foi pra inicializar, ou seja, se terminou a missão...
            // The mission counts as complete when index passes the last module.
            OnMissionComplete();
        }
    }

    public void OnMissionFailed(bool airplaneDestroyed = false)
    {
        // Persistent modules are stopped before the current one. The fail UI is skipped when the
        // aircraft was destroyed.
        ClearPersistent();
        modules[index].Stop();
        LandingHelper.Instance.SetTargetActive(false);

        if (!airplaneDestroyed)
            GameManager.instance.aircraftUI.onMissionFail();

        if (OnMissionEnded != null)
            OnMissionEnded();

        updateTime = false;

        Debug.Log("-MISSION FAILED-");
    }

    void OnMissionComplete()
    {
        // The key is built from the selected mission prefab's name, and the value 1 marks that
        // mission as completed.
        string missionName = "MISSION_" + PlayerPrefs.GetString("MISSION_SELECTED_PREFAB");
        PlayerPrefs.SetInt(missionName, 1);

        GameManager.instance.aircraftUI.onMissionCompleteSuccessfull();

        if (OnMissionEnded != null)
            OnMissionEnded();

        updateTime = false;

        // The time is floored, so 83.9 seconds logs as "83s".
        Debug.Log("-MISSION TIME- " + Mathf.FloorToInt(missionTime).ToString() + "s");
        Debug.Log("-MISSION COMPLETE-");
    }

    private void OnDestroy()
    {
        if (this == Instance)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Coloca linhas que vão de waypoint pra waypoint, sendo o primeiro o de StartMissionModule.
    /// </summary>
    [ContextMenu("Debug Waypoints")]
    public void DebugWaypoints()
    {
        // Draws red lines, each lasting 10 seconds, from the StartModule through every direct
        // child that has a WaypointModule, in sibling order.
        Transform prevTransform = null;

        StartModule startModule = GetComponentInChildren<StartModule>();
        if (startModule != null)
        {
            prevTransform = startModule.transform;
        }

        foreach (Transform child in transform)
        {
            WaypointModule waypointModule = child.GetComponent<WaypointModule>();
            if (waypointModule != null)
            {
                if (prevTransform != null)
                {
                    Debug.DrawLine(waypointModule.GetComponent<Transform>().position, prevTransform.position, Color.red, 10);
                }

                prevTransform = waypointModule.GetComponent<Transform>();
            }
        }
    }

    public void UpdateList()
    {
        //Determina se vai acompanhar os nomes dos objetos pra modificar a lista ou apenas adicionar módulos novos
        bool updateModuleList = false;
        // The list is rebuilt when its size differs from the number of direct children, when any
        // entry is null, or when a module's stored index no longer matches its sibling index.
        if (modules.Count != transform.childCount)
        {
            updateModuleList = true;
        }
        else
        {
            for (int i = 0; i < modules.Count; i++)
            {
                if (modules[i] == null)
                {
                    updateModuleList = true;
                }
                else if (modules[i].myIndex != modules[i].transform.GetSiblingIndex())
                {
                    updateModuleList = true;
                }
            }
        }

        if (updateModuleList)
        {
            modules.Clear();
            // GetComponentsInChildren returns modules in hierarchy order. myIndex therefore
            // matches the sibling index only when each direct child holds exactly one Module.
            Module[] childModules = GetComponentsInChildren<Module>();
            for (int i = 0; i < childModules.Length; i++)
            {
                modules.Add(childModules[i]);
                modules[i].myIndex = i;
            }
        }
    }
}
