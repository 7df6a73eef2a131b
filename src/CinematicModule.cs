/*
 * Holds a clip, a speed and a priority flag for a cinematic; Initialize only sets the base
 * initialized flag.
 */
using UnityEngine;


public class CinematicModule : Module
{
    public AnimationClip cutsceneClip;
    public float animationSpeed;
    public bool lowPriority;
    CutsceneManager cutsceneManager;
    public CinematicModule()
    {
        moduleName = "Cinematic";
    }

    public override void Initialize()
    {
        base.Initialize();
    }
}
