/*
 * Holds pin objects, transforms and a camera for an airport map; its Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIAirportsManager : MonoBehaviour {

    public GameObject pinAviao;
    public GameObject pinHeli;

    public Transform airport;
    public Transform spawns;

    public Camera myCamera;

    public Transform pinHeliTransform;
    public Transform pinAviaoTransform;

    void Start () {
	}

	void Update () {
	}
}
