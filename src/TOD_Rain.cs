/*
 * Keeps a rain object at an offset from the camera once Initialize has supplied the camera. The
 * rain is tilted toward the wind reported by TOD_Animation.
 */
using UnityEngine;

public class TOD_Rain : MonoBehaviour {

	private bool Started = false;
	public Transform CamTransform;
	public TOD_Animation todAnimation;
	public Vector3 offset = new Vector3 (0, 12, 15);
	private Vector2 rotationBounds = new Vector2 (0, 45);
	private Vector2 windBounds = new Vector2 (0, 100);

	public void Initialize (Transform cam)
	{
		CamTransform = cam;

		Started = true;

		if (todAnimation == null) {
			todAnimation = GameObject.FindObjectOfType<TOD_Animation> ();
		}
	}

	void FixedUpdate() {
		if (Started) {
			Vector3 dir = Quaternion.Euler (-90, CamTransform.eulerAngles.y, 0) * Vector3.forward;
			/*
			 * deal with wind 
			 */
			if (todAnimation.WindSpeed != 0) {
				// This reduces to WindSpeed clamped to 0..1. A speed of 0.5 gives 0.5, which is a
				// 22.5 degree tilt.
				float windUnit = Mathf.Lerp (windBounds.x, windBounds.y, ((todAnimation.WindSpeed * 100) / windBounds.y)) / windBounds.y;
				float degrees = todAnimation.WindDegrees;
				float tilt = -Mathf.Lerp (rotationBounds.x, rotationBounds.y, windUnit);
				dir = Quaternion.Euler (tilt, degrees, 0) * dir;
			}
			transform.localRotation = Quaternion.LookRotation (dir);

			// The z offset follows the camera's forward direction, while x and y are world-axis
			// offsets.
			transform.position = CamTransform.position + CamTransform.forward * offset.z + new Vector3 (offset.x, offset.y, 0);
		}
	}


}
