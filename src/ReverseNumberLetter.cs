/*
 * Splits one digit between a white and a black Image by fill amount, so the black share grows from
 * 0 to 1 as a value moves from pedalStart to pedalEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReverseNumberLetter : MonoBehaviour
{
    public Image imgBlack;
    public Image imgWhite;

    public float pedalStart;
    public float pedalEnd;

    private float difBetween = 1;

    void Start()
    {
        difBetween = pedalEnd - pedalStart;
        imgWhite.fillAmount = 1;
        imgBlack.fillAmount = 0;
    }

    public void onValueChange(float value)
    {
        // For example, with start 0.2 and end 0.4, a value of 0.3 shows the digit half white and
        // half black.
        float porcentage = (value - pedalStart) / difBetween;
        if(value <= pedalStart)
        {
            porcentage = 0;
        }
        else if(value >= pedalEnd)
        {
            porcentage = 1;
        }

        imgWhite.fillAmount = 1 - porcentage;
        imgBlack.fillAmount = porcentage;
    }
}
