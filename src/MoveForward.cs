using UnityEngine;

/// <summary>
/// Moves straight ahead along its own facing at speed units per second.
/// </summary>
public class MoveForward : MonoBehaviour
{

    public float speed;
    Transform transform;

    // Start is called before the first frame update
    void Start()
    {
        transform = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update() {
        transform.position = transform.position + transform.forward * speed * Time.deltaTime;
    }
}
