/*
 * Shows a different handle sprite for each slider step, using the slider's value as the index into
 * the handle sprite array.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuSliderHandleSwap : MonoBehaviour
{
    #region ATTRIBUTES
    public Sprite[] handles;

    Slider slider;
    #endregion

    private void Start()
    {
        slider = GetComponent<Slider>();
    }

    public void ChangeHandle(){
        // The slider is looked up here in case a value change fires before Start.
        if (slider == null)
            slider = GetComponent<Slider>();

        slider.handleRect.GetComponent<Image>().sprite = handles[(int)slider.value];
    }
}
