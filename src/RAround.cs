using UnityEngine;
using UnityEngine.SceneManagement;

public class RAround : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Turns about the vertical axis at 2 degrees per second.
        transform.Rotate(0, 2 * Time.deltaTime, 0);
    }

    public void LoadScene(string scene) {
        SceneManager.LoadScene(scene);
    }
}
