/*
 * Edit-mode tool: ticking executar once lays out every child MCSquareFade in a row, 80 units
 * apart, staggers their fade timings, and then clears the flag.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]

public class MCSquareManager : MonoBehaviour {


    public bool executar;

    public float startTime;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

        if (executar)
        {
            executar = false;
            MCSquareFade[] children = this.GetComponentsInChildren<MCSquareFade>();



            for (int i = 0; i < children.Length; i++)
            {
                RectTransform squareRect = children[i].GetComponent<RectTransform>();

                // Each square starts 0.025 s after the one before it, so the fourth starts at
                // startTime + 0.075.
                children[i].waitToFadeIn = startTime + (i) * 0.025f;
                children[i].fadeInSpeed = 0.1f;
                children[i].timeOnFadeIn = 0.4f;
                children[i].fadeOutSpeed = 0.01f;
                squareRect.anchoredPosition = new Vector2(80*i , squareRect.anchoredPosition.y);
            }
        }
	}
}
