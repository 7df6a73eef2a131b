/*
 * Base class for a mission step. Mission calls ModuleAwake once at start, Initialize when the step
 * becomes current and Stop when it ends. The initialized flag records whether the step is running,
 * so subclasses can skip work in Update.
 */
using System;
using UnityEngine;

[Serializable]
public class Module : MonoBehaviour
{
    public delegate void onModuleComplete();
    /// <summary>
    /// Mission invokes this before stopping the module, unless preventModuleComplete is set.
    /// </summary>
    public onModuleComplete OnModuleComplete;

    [HideInInspector]
    public string moduleName;
    [HideInInspector]
    public string category;
    /// <summary>
    /// Assigned by Mission.UpdateList and compared with the sibling index to detect reordering.
    /// </summary>
    [HideInInspector]
    public int myIndex;

    [HideInInspector]
    public bool collapse;
    [HideInInspector]
    public bool initialized;

    public virtual void ModuleAwake() { }

    public virtual void Initialize() { initialized = true; }

    public virtual void Stop() { initialized = false; }
}
