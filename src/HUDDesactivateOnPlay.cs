using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hides this object's Image at start, if it has one, leaving the object active.
/// </summary>
public class HUDDesactivateOnPlay : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Image img = GetComponent<Image>();
		if(img != null) {
			img.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
