using System;
using Cinemachine;

/// <summary>
/// One camera of the cutscene rig: its virtual camera and, on the orbit camera, the orbital
/// transposer the airplane cinematic turns around the target.
/// </summary>
[Serializable]
public class CutsceneCamera
{
    public CinemachineVirtualCameraBase cameraBase;
    public CinemachineOrbitalTransposer orbitalTransposer;
}
