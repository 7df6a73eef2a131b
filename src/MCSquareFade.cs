/*
 * Fades one square's Image in and out once, as a small state machine: wait, fade in, hold, fade
 * out, then stand by. The waits are measured from Start, while the fade speeds are alpha steps per
 * frame, so how long a fade takes depends on the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

public class MCSquareFade : MonoBehaviour {

    public Image myImage;
    public Color c;
    private int state;
    private const int STATE_WAIT_TO_FADE_IN = 0;
    private const int STATE_TIME_ON_FADE_IN = 1;
    private const int STATE_FADE_IN_TIME = 2;
    private const int STATE_FADE_OUT_TIME = 3;
    private const int STATE_STAND_BY = 4;
    
    public float waitToFadeIn;
    public float timeOnFadeIn = 1;
    public float fadeInSpeed = .01f;
    public float fadeOutSpeed = .01f;

    private float time;

	// Use this for initialization
	void Start () 
    {
        c = myImage.color;
        c.a = 0;
        myImage.color = c;
        state = STATE_WAIT_TO_FADE_IN;

	}

    public void fadeIn()
    {
        c = myImage.color;
        // For example, fadeInSpeed 0.1 reaches full alpha in 10 frames.
        c.a += fadeInSpeed;
        c.a = c.a >= 1 ? 1 : c.a;
        myImage.color = c;
    }

    public void fadeOut()
    {
        c = myImage.color;
        c.a -= fadeOutSpeed;
        c.a = c.a <= 0 ? 0 : c.a;
        myImage.color = c;
    }
	
	// Update is called once per frame
	void Update () {

        if (Time.timeScale > 0)
        {
            // Dividing by timeScale gives real time, so slow motion doesn't stretch the waits;
            // while timeScale is zero the clock stops.
            time += Time.deltaTime / Time.timeScale;
        }

        switch (state)
        {
            case STATE_WAIT_TO_FADE_IN:
                if (time > waitToFadeIn)
                {
                    state = STATE_TIME_ON_FADE_IN;
                }
                break;
            case STATE_TIME_ON_FADE_IN:
                fadeIn();
                if (c.a >= 1)
                {
                    state = STATE_FADE_IN_TIME;
                }
                break;
            case STATE_FADE_IN_TIME:
                // The hold ends at waitToFadeIn + timeOnFadeIn from the start, not timeOnFadeIn
                // after full alpha, so a slow fade-in shortens the hold.
                if (time > waitToFadeIn + timeOnFadeIn)
                {
                    state = STATE_FADE_OUT_TIME;
                }
                break;
            case STATE_FADE_OUT_TIME:
                fadeOut();
                if (c.a <= 0)
                {
                    state = STATE_STAND_BY;
                }
                break;
            case STATE_STAND_BY:
                break;
        }

    }
}
