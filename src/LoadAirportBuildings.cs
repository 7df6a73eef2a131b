using UnityEngine;

/// <summary>
/// No behaviour.
/// </summary>
public class LoadAirportBuildings : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
