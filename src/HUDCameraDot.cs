/*
 * One camera indicator: setSelected toggles its highlight image, and SetEnableAndDisabled shows or
 * hides the whole dot.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDCameraDot : MonoBehaviour {

	public RectTransform myRect;

	public Image imageOn;

	public void setSelected(bool isSelected) {
		imageOn.enabled = isSelected;
	}

	public void SetEnableAndDisabled(bool State)
    {
		gameObject.SetActive(State);
    }
}
