using UnityEngine;

/// <summary>
/// Every method is empty, so this component does nothing at runtime.
/// </summary>
public class TGWindSystem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	private void findAircraft(){

	}

	private void turbulence(){

	}

	// Update is called once per frame
	void Update () {
	}
}
