/*
 * After Initialize, every interval seconds this casts a ray down from just above the camera onto
 * the TG_GROUND layer and places the object just above the hit, facing along the surface normal.
 * On a miss or without a source it moves to the origin and waits an extra second.
 */
using UnityEngine;

public class TOD_WaterRipple : MonoBehaviour {

	private float elapsedTime = 0f;
	private float sleepInterval = 0f;
	public float interval = 0.2f;
	public float VerticalDistance = 5f;
	public Transform source;
	private int layerMask;

	private bool Started = false;
	public void Initialize (Transform cameraTransform) {
		source = cameraTransform;
		// Layer mask with only the TG_GROUND bit set.
		layerMask = 1 << LayerMask.NameToLayer("TG_GROUND");
		// Detached so it no longer follows a parent.
		this.transform.parent = null;
		Started = true;
	}
	
	// Update is called once per frame
	private void Update () {
		if(Started){
			elapsedTime+=Time.deltaTime;
			if(elapsedTime>interval+sleepInterval){
				sleepInterval = 0f;
				elapsedTime = 0;
				if(source != null){
					// Starting 0.1 above the source lets the ray reach ground at the source's own
					// height, up to VerticalDistance below.
					Ray ray = new Ray (source.position + Vector3.up*0.1f, Vector3.down);
					RaycastHit hit;
					if(Physics.Raycast(ray, out hit, VerticalDistance, layerMask)){
						transform.position = hit.point + Vector3.up*0.2f;
						transform.rotation = Quaternion.LookRotation(hit.normal);
					}
					else{
						transform.position = Vector3.zero;
						sleepInterval = 1f;
					}
				}else{
					transform.position = Vector3.zero;
					sleepInterval = 1f;
				}
			}
		}
	}
}
