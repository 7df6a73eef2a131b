/*
 * Shows the smoothed frame time and frame rate in the top-left corner, on an object kept across
 * scene loads.
 */
using UnityEngine;

public class FramerateCounter : MonoBehaviour {

    float deltaTime = 0.0f;

    void Start() {
        DontDestroyOnLoad(this.gameObject);
    }

    void Update() {
        // Moves the average 10% of the way toward the latest unscaled frame time: an average of
        // 0.020 and a 0.030 frame give 0.021.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }

    void OnGUI() {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(0, 0, w, h * 2 / 25);
        style.alignment = TextAnchor.UpperLeft;
        // Integer arithmetic: a 1080-pixel-high screen gives an 86-pixel font.
        style.fontSize = h * 2 / 25;
        style.normal.textColor = new Color(0.5f, 0.0f, 0.0f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format(" {0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
