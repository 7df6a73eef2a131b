/*
 * Slides a text RectTransform from firstPosition to lastPosition after waitingTime. Once there, it
 * waits timeToGoAway seconds and then keeps moving the text onward at 1.5 times the speed,
 * removing this component 20 s after arrival. Unscaled time is used so the motion runs during
 * pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class MCTextMove : MonoBehaviour {

    public RectTransform myText;

    public Vector2 firstPosition = Vector2.zero;
    public Vector2 lastPosition = Vector2.zero;
    public float waitingTime;

    private Vector2 desloc;
    private float stepX, stepY;
    private float timeToWaitStart;

    public float timeToGoAway = 2;
    private float time;
    private bool moveAway;

    private Color c;

	// Use this for initialization
	void Start () {
        // Steps are per-second speeds that cover the distance in 0.8 s; positions 400 units apart
        // give 500 units/s on that axis.
        stepX = Mathf.Abs((firstPosition.x - lastPosition.x) / 0.8f);
        stepY = Mathf.Abs((firstPosition.y - lastPosition.y) / 0.8f);
        desloc = firstPosition;
        myText.anchoredPosition = desloc;
	}
	
	// Update is called once per frame
	void Update () {
        if (moveAway)
        {
            time += Time.unscaledDeltaTime;
            if (time > timeToGoAway)
            {
                desloc = myText.anchoredPosition;
                desloc.x += stepX * Time.unscaledDeltaTime * 1.5f;
                desloc.y += stepY * Time.unscaledDeltaTime * 1.5f;
                myText.anchoredPosition = desloc;
                if (time > 20)
                {
                    // Only this script is destroyed; the text stays where it stopped.
                    Destroy(this);
                }
            }
            
        }
        else
        {
            timeToWaitStart += Time.unscaledDeltaTime;
            if (timeToWaitStart > waitingTime)
            {
                time += Time.unscaledDeltaTime;
                time = 0;

                desloc = myText.anchoredPosition;


                // Each axis only moves upward, so if lastPosition is below firstPosition on an
                // axis, that axis snaps to lastPosition at once.
                if (desloc.x < lastPosition.x)
                {
                desloc.x += stepX*Time.unscaledDeltaTime;
                }
                else
                {
                    desloc.x = lastPosition.x;
                }


                if (desloc.y < lastPosition.y)
                {
                desloc.y += stepY * Time.unscaledDeltaTime;
                }
                else
                {
                    desloc.y = lastPosition.y;
                }
                
                myText.anchoredPosition = desloc;

                // Once both axes have reached the target, the leave phase begins and its timer
                // restarts.
                if (desloc.x >= lastPosition.x && desloc.y >= lastPosition.y)
                {
                    moveAway = true;
                    time = 0;
                }
            }
        }

	}
}
