/*
 * Drives the main camera through a repeating cycle of eight scripted shots around a target
 * aircraft. StartNextCamera sets up the shot named by actualAnimation. It takes that shot's speed
 * from cameraSpeed, sets a field of view, and places the camera at a fixed world x and z with a
 * height tied to the target. LateUpdate then moves the camera a little each frame and keeps it
 * aimed at the target. When actualTime passes animationTotalTime, LateUpdate steps to the next
 * shot, wrapping after the last, and calls StartNextCamera. Setting isPaused stops both the motion
 * and the timer.
 */
using UnityEngine;

public class MenuCameraAnimation : MonoBehaviour {

	/// <summary>
	/// Shots run in declaration order. X_ANIMATION_SIZE is not a shot but the count of shots; it is
	/// the wrap point in LateUpdate and the initial value of lastAnimation.
	/// </summary>
	public enum ANIMATION_TYPE {
		A_ROTATE_BACKWARDS,
		B_BACK,
		C_FOWARD,
		D_FRONT,
		E_BACK_ALTERNATE,
		F_FRONT_SIDE,
		G_FLY_LEFT,
		H_ROTATE_TOP,
		X_ANIMATION_SIZE
	}
	/// <summary>
	/// Per-shot speeds, from A_ROTATE_BACKWARDS at index 0 to H_ROTATE_TOP at index 7.
	/// StartNextCamera reads all eight indices, so the array needs at least eight entries.
	/// </summary>
	public float[] cameraSpeed;
	public Transform targetAirplane;
	public Transform targetCockpit;
    /// <summary>
    /// Overwritten from cameraSpeed each time a shot starts. Every per-frame step in LateUpdate is
    /// Time.deltaTime times this value, so motion does not depend on frame rate.
    /// </summary>
    public float speed = 1.0f;
    public bool isPaused = false;

	/// <summary>
	/// Seconds spent in the current shot. It is reset to zero on each shot change, and by callers
	/// that want the current shot to run its full length.
	/// </summary>
	public float actualTime = 0;
	public ANIMATION_TYPE actualAnimation;
	public ANIMATION_TYPE lastAnimation = ANIMATION_TYPE.X_ANIMATION_SIZE;

	/// <summary>
	/// Added to the starting height of shots A and B, and scaled into the downward drift of shot C.
	/// </summary>
	public float offset = -15;
	/// <summary>
	/// Turn in degrees applied after aiming each frame. Every shot aims again with LookAt on the
	/// next frame, so the turn does not build up; it only keeps the view offset from the target by
	/// these angles.
	/// </summary>
	public float xRot = 0;
	public float yRot = -3;
	/// <summary>
	/// Length of each shot in seconds.
	/// </summary>
	public float animationTotalTime = 8;

	void OnEnable(){
		// Rebinds to Camera.main on each enable, replacing any value assigned in the inspector.
		mainCamera = Camera.main;
	}
	public Camera mainCamera;
	void LateUpdate () {
		// With a target or the camera missing, or while paused, nothing moves and actualTime does
		// not advance, so the shot cycle freezes where it is.
		if(targetCockpit == null || targetAirplane == null || mainCamera == null || isPaused) {
			return;
		}
		switch (actualAnimation){
			case ANIMATION_TYPE.A_ROTATE_BACKWARDS:
                // Translate works in the camera's local space, so the same vector moves the camera
                // differently as it turns. The LookAt after each move keeps the target centred.
                mainCamera.transform.Translate (new Vector3 (Time.deltaTime * speed, 0, Time.deltaTime * speed));
				mainCamera.transform.RotateAround (targetAirplane.position, Vector3.up, Time.deltaTime * speed);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.B_BACK:
                mainCamera.transform.Translate (new Vector3 (Time.deltaTime * speed, -Time.deltaTime * speed, -Time.deltaTime * speed));
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.C_FOWARD:
                // MoveTowards closes at most Time.deltaTime * speed world units per frame and
                // never overshoots. The local shift then adds -0.5 and offset/20 times that step.
                // Example: speed 20 and a 0.02 s frame give a 0.4 approach, 0.2 to the left and,
                // with offset -15, 0.3 down.
                mainCamera.transform.position = Vector3.MoveTowards(mainCamera.transform.position, targetAirplane.position, Time.deltaTime * speed);
                mainCamera.transform.Translate (new Vector3 (-10.00f * Time.deltaTime * speed / 20.0f ,
					offset * Time.deltaTime * speed / 20.0f, 0));
				mainCamera.transform.LookAt (targetAirplane);
                break;
			case ANIMATION_TYPE.D_FRONT:
                mainCamera.transform.Translate (new Vector3 (Time.deltaTime * speed * 2f, -Time.deltaTime * speed, Time.deltaTime * speed));
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.E_BACK_ALTERNATE:
				// Aiming first is enough here. RotateAround turns the camera's position and
				// orientation together about a pivot at the target, so the camera stays aimed at
				// it.
				mainCamera.transform.LookAt (targetAirplane);
				mainCamera.transform.RotateAround (targetAirplane.position, Vector3.up, Time.deltaTime * speed);
				break;
			case ANIMATION_TYPE.F_FRONT_SIDE:
				mainCamera.transform.Translate (new Vector3 (0, -Time.deltaTime * speed / 1.5f, Time.deltaTime * speed / 0.65f));
				mainCamera.transform.RotateAround (targetAirplane.position, Vector3.up, -Time.deltaTime * speed);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.G_FLY_LEFT:
				// Orbits the cockpit position about the tilted world axis (0, 1, 0.25), while
				// LookAt keeps the view on the airplane target.
				mainCamera.transform.Translate (new Vector3 (-Time.deltaTime * speed, -Time.deltaTime * speed / 4f, 0));
				mainCamera.transform.RotateAround (targetCockpit.position, 
					new Vector3 (0, 1, 0.25f), -Time.deltaTime * speed / 2);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.H_ROTATE_TOP:
                mainCamera.transform.Translate (new Vector3 (Time.deltaTime * speed, -Time.deltaTime * speed, Time.deltaTime * speed));
				mainCamera.transform.RotateAround (targetCockpit.position, Vector3.up,
					-Time.deltaTime * speed / 2);
				mainCamera.transform.LookAt (targetAirplane);
				break;
		}

		// Example: with animationTotalTime 8, the switch happens on the first frame where the
		// running total exceeds 8 seconds. The overshoot is dropped, not carried into the next
		// shot.
		actualTime += Time.deltaTime;
		if (actualTime > animationTotalTime) {
			actualTime = 0;

			// Enum arithmetic steps to the next declared shot; reaching X_ANIMATION_SIZE wraps
			// back to the first.
			actualAnimation= actualAnimation + 1;
			if (actualAnimation == ANIMATION_TYPE.X_ANIMATION_SIZE) {
				actualAnimation = ANIMATION_TYPE.A_ROTATE_BACKWARDS;
			}

			StartNextCamera ();
		}

		// Runs after the shot's LookAt and after any shot change, so each frame ends turned by
		// xRot and yRot from the aimed direction.
		mainCamera.transform.Rotate (xRot, yRot, 0);
	}

	public void StartNextCamera(){
		// Returns without changes while paused, so a shot requested while paused is not set up.
		// Callers must clear isPaused first to get the placement.
		if(targetCockpit == null || targetAirplane == null || mainCamera == null || isPaused) {
			return;
		}

		lastAnimation = actualAnimation;
		switch (actualAnimation){
			case ANIMATION_TYPE.A_ROTATE_BACKWARDS:
				// Each case sets speed, field of view, and a fixed world x and z with a height
				// relative to the target. It then aims with LookAt, which replaces the Euler
				// angles set just before it.
				speed = cameraSpeed[0];
				mainCamera.fieldOfView = 20;
                mainCamera.transform.eulerAngles = new Vector3(
					18.4784f,
					-56.2299f,
					-2.9998f
				);
				mainCamera.transform.position = new Vector3(
					95.67728f,
					45.3973f + targetAirplane.position.y + offset,
					-65.49682f
				);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.B_BACK:
				speed = cameraSpeed[1];
				mainCamera.fieldOfView = 20;
                // In this case LookAt runs before the move and the Euler angles are set last. The
                // shot therefore starts at those fixed angles, and the next LateUpdate's LookAt
                // aims it at the target.
                mainCamera.transform.LookAt (targetAirplane);
				mainCamera.transform.position = new Vector3(
					-87.4f,
					64.9f + targetAirplane.position.y + offset,
					-91.1f
				);
				mainCamera.transform.eulerAngles = new Vector3(
					24.1789f,
					44.40367f,
					7.447601f
				);
				break;
			case ANIMATION_TYPE.C_FOWARD:
				speed = cameraSpeed[2];
				mainCamera.fieldOfView = 20;
				mainCamera.transform.position = new Vector3(
					199.729f,
					74.56721f + targetAirplane.position.y,
					-104.9677f
				);
				mainCamera.transform.eulerAngles = new Vector3(
					15.9486f,
					-55.6524f,
					358.8562f
				);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.D_FRONT:
				speed = cameraSpeed[3];
				mainCamera.fieldOfView = 25;
				mainCamera.transform.position = new Vector3(
					37.05f,
					18 + targetAirplane.position.y,
					64.47f
				);
				mainCamera.transform.eulerAngles = new Vector3(
					15.9506f,
					-145.7413f,
					-1.3915f
				);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.E_BACK_ALTERNATE:
				speed = cameraSpeed[4];
				mainCamera.fieldOfView = 15;
				mainCamera.transform.position = new Vector3(
					-85.02218f,
					51 + targetAirplane.position.y,
					-193.8261f
				);
				mainCamera.transform.eulerAngles = new Vector3(
					15.5843f,
					22.3241f,
					1.365262f
				);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.F_FRONT_SIDE:
				speed = cameraSpeed[5];
				mainCamera.fieldOfView = 15;
                mainCamera.transform.eulerAngles = new Vector3(
					19.1158f,
					171.5092f,
					7.5502f
				);
				mainCamera.transform.position = new Vector3(
					-22.05235f,
					56.38491f + targetAirplane.position.y,
					142.6327f
				);
				mainCamera.transform.LookAt (targetAirplane);
				break;
			case ANIMATION_TYPE.G_FLY_LEFT:
				speed = cameraSpeed[6];
				mainCamera.fieldOfView = 15;
				mainCamera.transform.position = new Vector3(
					146.6059f,
					56.67799f + targetAirplane.position.y,
					-13.59322f
				);
				mainCamera.transform.eulerAngles = new Vector3(
					16.562f,
					-65.6701f,
					0.3148f
				);
				mainCamera.transform.LookAt (targetAirplane);
				// After aiming, shifts along the camera's local x by minus the cockpit's local y.
				mainCamera.transform.Translate (new Vector3(-targetCockpit.localPosition.y,0,0));
				break;
			case ANIMATION_TYPE.H_ROTATE_TOP:
				speed = cameraSpeed[7];
				mainCamera.fieldOfView = 20;
                mainCamera.transform.eulerAngles = new Vector3(
					36.579f,
					207.4793f,
					1.0806f
				);
				mainCamera.transform.position = new Vector3(
					47.85692f,
					82.20704f + targetAirplane.position.y,
					108.6002f
				);
				mainCamera.transform.LookAt (targetAirplane);
                mainCamera.transform.Translate (new Vector3(-targetCockpit.localPosition.y,0,0));
				break;
		}
	}

	public void SetTarget(Transform aircraft, Transform cockpit){
        // Unity's overloaded == treats a destroyed Transform as null, so a target destroyed since
        // the last call also counts as empty.
        bool emptyTarget = targetAirplane == null;
        targetAirplane = aircraft;
        targetCockpit = cockpit;

        // Only a first target, or the replacement of a destroyed one, restarts the current shot at
        // once; otherwise the shot carries on toward the new target. StartNextCamera still does
        // nothing while isPaused is set.
        if (emptyTarget) {
            StartNextCamera();
        }
	}
}
