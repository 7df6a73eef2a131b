/*
 * A self-running camera that cycles through four shots. NextCamera advances actualCamera modulo
 * the number of shot names, then sets the target, follow mode, start angles, distance and a
 * 10-second timer. LateUpdate drifts the angles for the current shot, calls Follow and AutoZoom,
 * and moves to the next shot when the timer runs out.
 */
using UnityEngine;

public class TGCameraCinematic : TGCamera
{
    public enum TGCameraCinematicType
    {
        ROTATE_LEFT_RIGHT = 0,
        CIRCLE_RIGHT = 1,
        FIXED_LEFT = 2,
        ROTATE_BOTTOM_UP = 3,
    }

    public TGCameraCinematicType cameraCinematicType;
    public int actualCamera = 0;
    public Transform alternateTarget;
    public Transform primaryTarget;
    public float animationTime = 10000;



    public override void Start()
    {
        base.Start();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // primaryTarget falls back to the configured target. Because actualCamera starts at 0 and
        // NextCamera increments before choosing, the first shot after the first enable is
        // CIRCLE_RIGHT.
        if (primaryTarget == null) primaryTarget = settings.target;
        NextCamera();
    }

    private void NextCamera()
    {
        CameraCanReset(false);
        // Wraps over the four shots: from 3, (3 + 1) % 4 = 0 selects ROTATE_LEFT_RIGHT.
        actualCamera = (actualCamera + 1) % System.Enum.GetNames(typeof(TGCameraCinematicType)).Length;
        cameraCinematicType = (TGCameraCinematicType)actualCamera;
        switch (cameraCinematicType)
        {
            case TGCameraCinematicType.ROTATE_LEFT_RIGHT:
                settings.target = primaryTarget;
                settings.followTarget = true;
                horizontal_angle = -240;
                vertical_angle = 15;
                // Shot distances are multiples of targetSize; a size of 2 gives 60 here.
                distance = settings.targetSize * 30;
                animationTime = 10;
                break;
            case TGCameraCinematicType.CIRCLE_RIGHT:
                settings.target = alternateTarget;
                settings.followTarget = true;
                horizontal_angle = -90;
                vertical_angle = 30;
                distance = settings.targetSize * 50;
                animationTime = 10;

                break;
            case TGCameraCinematicType.FIXED_LEFT:
                settings.target = alternateTarget;
                settings.followTarget = false;
                horizontal_angle = -90;
                vertical_angle = 0;
                distance = settings.targetSize * 50;
                animationTime = 10;
                break;
            case TGCameraCinematicType.ROTATE_BOTTOM_UP:
                settings.target = alternateTarget;
                settings.followTarget = true;
                horizontal_angle = +150;
                vertical_angle = -15;
                distance = settings.targetSize * 20;
                animationTime = 10;
                break;
        }
    }

    public override void LateUpdate()
    {
        switch (cameraCinematicType)
        {
            case TGCameraCinematicType.ROTATE_LEFT_RIGHT:
                horizontal_angle -= Time.deltaTime * 4;
                vertical_angle -= Time.deltaTime;
                Follow();
                AutoZoom();
                break;
            case TGCameraCinematicType.CIRCLE_RIGHT:
                vertical_angle -= Time.deltaTime * 2;
                Follow();
                AutoZoom();
                break;
            case TGCameraCinematicType.FIXED_LEFT:
                // Only this shot also runs the base LateUpdate, whose target branch runs before
                // Follow sets the camera's position and rotation from the pivot.
                base.LateUpdate();
                Follow();
                AutoZoom();
                break;
            case TGCameraCinematicType.ROTATE_BOTTOM_UP:
                horizontal_angle += Time.deltaTime * 4;
                vertical_angle += Time.deltaTime * 2;
                Follow();
                AutoZoom();
                break;
        }
        // Counts down by frame time. Once the timer drops below zero, the next shot starts with
        // its own 10-second timer.
        animationTime -= Time.deltaTime;

        if (animationTime < 0)
            NextCamera();

    }
}
