using Cinemachine;
using UnityEngine;

/// <summary>
/// The rig of the "Cutscene Manager" prefab: a target that the orbit camera circles and the drone
/// camera looks at, and three virtual cameras. While Cinemachine is enabled the brain on the main
/// camera shows the enabled virtual camera of highest priority and the game's own cameras are off;
/// disabling it hands the main camera back to them.
/// </summary>
public class CutsceneManager : MonoBehaviour
{
    public Transform target;
    public CutsceneCamera cameraOrbit;
    public CutsceneCamera cameraFree;
    public CutsceneCamera cameraDrone;

    bool followPlayer;

    public void EnableCinemachine()
    {
        GetBrain().enabled = true;
        if (GameManager.instance != null && GameManager.instance.cameraManager != null)
            GameManager.instance.cameraManager.DisableCameraController();
    }

    public void DisableCinemachine()
    {
        GetBrain().enabled = false;
        if (GameManager.instance != null && GameManager.instance.cameraManager != null)
            GameManager.instance.cameraManager.EnableCameraController();
    }

    /// <summary>
    /// While on, the target sits on the player's aircraft every frame; its rotation is left to the
    /// cinematic.
    /// </summary>
    public void FollowPlayer(bool follow)
    {
        followPlayer = follow;
        LateUpdate();
    }

    /// <summary>
    /// Turns every rig camera off at priority 0, so the one a cinematic enables next is shown.
    /// </summary>
    public void ResetCameraPriority()
    {
        CutsceneCamera[] cameras = { cameraOrbit, cameraFree, cameraDrone };
        for (int i = 0; i < cameras.Length; i++)
        {
            cameras[i].cameraBase.m_Priority = 0;
            cameras[i].cameraBase.enabled = false;
        }
    }

    CinemachineBrain GetBrain()
    {
        CinemachineBrain brain = Camera.main.GetComponent<CinemachineBrain>();
        if (brain == null)
            brain = Camera.main.gameObject.AddComponent<CinemachineBrain>();
        return brain;
    }

    void LateUpdate()
    {
        if (followPlayer && GameManager.AircraftTransform != null)
            target.position = GameManager.AircraftTransform.position;
    }
}
