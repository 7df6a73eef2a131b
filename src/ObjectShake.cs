/*
 * Rocks the object about axis by the angle the shake curve gives at phase elapsed/period; the
 * phase loops every period seconds and restarts from zero on each enable.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour {

    [Range(0.01f, 10)] public float period = 1;
    public AnimationCurve shake;
    public Vector3 axis = Vector3.forward;
    private Transform transform;
    private float elapsed;

    void Start() {
        transform = GetComponent<Transform>();
    }

    void OnEnable() {
        elapsed = 0;
    }

    void Update() {
        elapsed += Time.deltaTime;
        if (elapsed >= period) elapsed -= period;

        transform.rotation = Quaternion.AngleAxis(shake.Evaluate(elapsed / period), axis);
    }
}
