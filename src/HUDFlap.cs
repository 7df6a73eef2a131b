/*
 * Drives the flap setting from a slider that snaps to evenly spaced steps, one per entry in the
 * angle array given to setFlapAngles. Each slider change updates the degree label and snaps the
 * slider to the nearest step. It then shows that step's angle divided by 100 on the reverse number
 * font and passes the step index to the HUD manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDFlap : MonoBehaviour {

	public ReverseNumberFont reverseFont;
	public ReverseNumberLetter grauFont;
	RectTransform rectReverseFont, rectGrauFont;
	Vector2 firstPosReverseFont, firstPosGrauFont;
	Vector2 desloc;

	public Slider flapSlide;

	float[] flapAngles;

   public int index;
	float step;

	public HUDManager hudManager;
	
	// Use this for initialization
	void Start () {
		rectReverseFont = reverseFont.GetComponent<RectTransform>();
		rectGrauFont = grauFont.GetComponent<RectTransform>();
		firstPosReverseFont = rectReverseFont.anchoredPosition;
		firstPosGrauFont = rectGrauFont.anchoredPosition;

		onSliderValueChange();
	}


    public void setFlapAngles(float[] vetor)
    {


        flapAngles = vetor;
		step = 0;
		if(flapAngles.Length == 2)
        {
			step = 1f;
        }
        else
        {
			// With 5 angles the step is 0.25, so slider values 0, 0.25, 0.5, 0.75 and 1 map to
			// indices 0 to 4.
			step = 1.0f/(flapAngles.Length-1);
        }
    }
	
	void UpdateBar () {

        // Nothing happens until setFlapAngles has supplied at least two angles.
        if (flapAngles != null && flapAngles.Length > 1)
        {
			// Rounds to the nearest step. For example, 0.6 with a 0.25 step gives 2.4 + 0.5, which
			// truncates to index 2, and the slider snaps back to 0.5.
			index = (int) (flapSlide.value / step + 0.5f);
			reverseFont.otherValue = flapAngles[index]/100;
			flapSlide.value = index * step;
            hudManager.setFlap(index);

        }

	}

	public void onSliderValueChange()
    {
		grauFont.onValueChange(flapSlide.value);

		if(flapSlide.value == 1)
        {
			desloc = firstPosGrauFont;
			rectGrauFont.anchoredPosition = desloc;


			desloc = firstPosReverseFont;

		}
        else
        {
			rectGrauFont.anchoredPosition = firstPosGrauFont;
			rectReverseFont.anchoredPosition = firstPosReverseFont;
        }

		UpdateBar();


	}

	public void stopedChangeValue()
    {
		
    }

}
