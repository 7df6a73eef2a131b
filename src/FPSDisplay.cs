/*
 * Draws the frame time, the frame rate and a running average frame rate in red at the top left,
 * and keeps the object alive across scene loads.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    float fpsSum = 0;
    float framecount = 0;

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    void Update()
    {
        // This is an exponential moving average that moves 10% toward each new sample, e.g. 0.016
        // toward 0.033 gives 0.0177.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;


        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 40);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 20;
        style.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        // OnGUI can run more than once a frame, and the average covers every call since start.
        fpsSum += fps;
        framecount++;

        string text = string.Format(" {0:0.0} ms ({1:0.} fps) ({2:0.} average)", msec, fps, fpsSum / framecount);
        GUI.Label(rect, text, style);
    }
}
