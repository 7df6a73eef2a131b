// Stand-in for Time of Day's TOD_Camera (with the studio's UpdateComponents): UpdateComponents finds again the sky
// and the camera it renders for.
using UnityEngine;

public class TOD_Camera : MonoBehaviour
{
    public TOD_Sky sky;
    public Camera cameraComponent;

    public void UpdateComponents()
    {
        sky = TOD_Sky.Instance != null ? TOD_Sky.Instance : FindObjectOfType<TOD_Sky>();
        cameraComponent = GetComponent<Camera>();
    }
}
