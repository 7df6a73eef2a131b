/*
 * Shows one image per landing gear, colored by state: gray for fixed or closed, green-cyan for
 * open, and a blinking alpha for opening or closing. StartCustom must run before changeGearState
 * or Update, because it creates the per-gear animation flags and fade counters. Update advances
 * each blinking gear's counter by 2 per frame. Alpha goes from 1 to 0 and back to 1 over about 100
 * frames.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDGearState : MonoBehaviour {

	public Image[] gearStates;
   private bool[] animating;

	bool anyAnimating = false;

	int[] ctdFade;

	public void changeGearState(int index, TGLandingGear.TGLandingGearState gearState) {
		gearStates[index].gameObject.SetActive(true);
		// Any state change first stops this gear's blink; only the opening and closing branches
		// turn it back on.
		animating[index] = false;
		Color color = gearStates[index].color;

		if (gearState == TGLandingGear.TGLandingGearState.FIXED) {
			color = Color.gray;
		} else if (gearState == TGLandingGear.TGLandingGearState.OPEN) {
			color = new Color(0, 250.0f/255, 185.0f/255);
		} else if (gearState == TGLandingGear.TGLandingGearState.OPENING) {
			// The opening and closing branches keep the current color, so only its alpha changes
			// while blinking.
			animating[index] = true;
			ctdFade[index] = 0;
			anyAnimating = true;

		} else if (gearState == TGLandingGear.TGLandingGearState.CLOSED) {
			color = new Color(128.0f/255, 128.0f/255, 128.0f/255);
		}
        else if (gearState == TGLandingGear.TGLandingGearState.CLOSING)
        {
			animating[index] = true;
			ctdFade[index] = 0;
			anyAnimating = true;
		}

        else
        {
			color = new Color(128.0f / 255, 128.0f / 255, 128.0f / 255);
		}

		gearStates[index].color = color;
	}

	public void StartCustom()
    {
		animating = new bool[gearStates.Length];
		ctdFade = new int[gearStates.Length];
		for (int i = 0; i < animating.Length; i++) {
			animating[i] = false;
			ctdFade[i] = 0;
		}
	}

	void Update()
    {
		if(anyAnimating)
        {
			bool anyCurrentAnimating = false;
			for (int i = 0; i < animating.Length; i++)
            {
				if (animating[i])
                {
					anyCurrentAnimating = true;
					ctdFade[i] += 2;
					
					Color color = gearStates[i].color;
					if(ctdFade[i] < 100)
                    {
						// At counter 50 alpha is 0.5; at exactly 100 it is left unchanged; at 150
						// it is 0.5 again.
						color.a = 1 - ((float)ctdFade[i] / 100);
                    }
					else if(ctdFade[i] > 100)
                    {
						color.a =  ((float)(ctdFade[i] - 100) / 100);
                    }

					if(ctdFade[i] > 200)
                    {
						ctdFade[i] = 0;
                    }

					gearStates[i].color = color;
                }
            }
			// Clearing the shared flag once no gear blinks lets Update skip the loop until the
			// next opening or closing.
			anyAnimating = anyCurrentAnimating;

        }
    }

}
