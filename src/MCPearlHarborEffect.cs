/*
 * Flies an object along a fixed direction on unscaled time once sleepTime has passed, so it keeps
 * moving while the game is paused. After timeToRotate it pitches until about 85 degrees have been
 * counted. It then yaws for up to 30 or 180 counted degrees, depending on missionAccomplished, and
 * starts pitching back 100 frames later.
 */
using UnityEngine;

public class MCPearlHarborEffect : MonoBehaviour {

    public bool missionAccomplished = true;
	
    public Vector3 direction;
    public float speedForward;
    public float timeToRotate = 2f;
    public float speedRotation = 1f;
    private float time;
    private float maxRotation;
    private float maxRotationUP;

    public float sleepTime;
    private float timeToBegin;

    int ctd = 0;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        timeToBegin += Time.unscaledDeltaTime;
        if (timeToBegin > sleepTime)
        {
            transform.Translate(direction * speedForward * Time.unscaledDeltaTime);
            time += Time.unscaledDeltaTime;

            if (time > timeToRotate)
            {
                maxRotation += speedRotation;
                // maxRotation counts the degrees applied per frame, not the transform's real
                // angle; with speedRotation 1, pitching lasts 85 frames.
                if (Mathf.Abs(maxRotation) < 85)
                {
                    transform.Rotate(-speedRotation, 0, 0);
                }
                else
                {
                    maxRotationUP += speedRotation / 2f;

                    if (Mathf.Abs(maxRotationUP) < (missionAccomplished ? 30 : 180))
                    {
                        transform.Rotate(0, -speedRotation / 2f, 0);
                    }

                    ctd++;
                    // ctd counts frames, so the pitch-back starts after about 100 frames whatever
                    // the frame rate.
                    if (ctd > 100)
                    {
                        transform.Rotate(speedRotation / 2f, 0, 0);
                    }
                }
                
            }
        }
	}
}
