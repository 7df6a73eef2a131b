/*
 * Shows a slider value, or otherValue when it is not negative, as two or three digit sprites. Each
 * digit is a ReverseNumberLetter that also fills between white and black as the slider moves.
 * Start resets otherValue to -1 and runs one update from the slider.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReverseNumberFont : MonoBehaviour
{
    private string text_;

    public Sprite []numbers;
    public Slider slider;
    public float otherValue;

    public ReverseNumberLetter[] lstLetters;
    public bool hasHundred = false;

    void Start()
    {
        otherValue = -1f;
        onSliderValueChange();
    }

    public void setText(int ten, int unit)
    {
        lstLetters[0].imgWhite.sprite = numbers[unit];
        lstLetters[1].imgWhite.sprite = numbers[ten];

        lstLetters[0].imgBlack.sprite = numbers[unit];
        lstLetters[1].imgBlack.sprite = numbers[ten];
        text_ = (ten * 10 + unit) + string.Empty;
    }

    public void setText(int hundred, int ten, int unit)
    {
        lstLetters[0].imgWhite.sprite = numbers[unit];
        lstLetters[1].imgWhite.sprite = numbers[ten];
        lstLetters[2].imgWhite.sprite = numbers[hundred];
        lstLetters[0].imgBlack.sprite = numbers[unit];
        lstLetters[1].imgBlack.sprite = numbers[ten];
        lstLetters[2].imgBlack.sprite = numbers[hundred];
        // A leading zero in the hundreds place is hidden.
        if(hundred == 0)
        {
            lstLetters[2].imgWhite.enabled = false;
            lstLetters[2].imgBlack.enabled = false;
        }
        else
        {
            lstLetters[2].imgWhite.enabled = true;
            lstLetters[2].imgBlack.enabled = true;
        }
        text_ = (hundred * 100 + ten * 10 + unit) + string.Empty;
    }

	public string getText()
    {
        return text_;
    }

    public void onSliderValueChange()
    {
        for(int i = 0; i < lstLetters.Length; i++)
        {
            lstLetters[i].onValueChange(slider.value);
        }

        // otherValue overrides the slider when it is 0 or above.
        float valueSlider = otherValue >= 0 ? otherValue : slider.value;


        // The value is read as hundredths: 0.57 becomes 57, giving tens 5 and units 7.
        int floatToInt = (int)(valueSlider * 100);

        int u, d, c, cTmp;
        c = floatToInt / 100;


        cTmp = floatToInt / 10;
        d = cTmp <= 0 ? 0 : cTmp >= 9 ? 9 : cTmp;

        cTmp = floatToInt - (d * 10);
        u = cTmp <= 0 ? 0 : cTmp;

        // From 1.00 upward, tens and units are forced to zero: 1.00 or 1.5 shows 100, or 00
        // without hasHundred. Below that, tens are clamped to 0–9 and negative units to 0.
        if(c>0)
        {
            d = 0;
            u = 0;
        }
        if(hasHundred)
            setText(c, d, u);
        else
            setText(d, u);
    }
}
