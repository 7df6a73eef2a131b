/*
 * A MonoBehaviour whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class PlayMultipleAnimations : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
