/*
 * Calls the subclass's aircraftOnScene hook once at Start, unless isStarted was already set, for
 * example by confirmStarted.
 */
using UnityEngine;

public abstract class TGAircraftDependency : MonoBehaviour {

	public bool isStarted = false;

	void Start() {
		if (! isStarted) {
			isStarted= true;
			aircraftOnScene ();
		}
	}

	public void confirmStarted(){
		isStarted = true;
	}

	/*
	 * methods 
	 */
	public abstract void aircraftOnScene ();
}
