using UnityEngine;

public class HolofoteRotate : MonoBehaviour
{
    private Transform myTransform;

    private const float Speed = 35.0f;

    // Use this for initialization
    void Start()
    {
        myTransform = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Spins about world Z at 35 degrees per second, independent of frame rate.
        myTransform.Rotate(0.0f, 0.0f, Speed * Time.deltaTime, Space.World);
    }
}
