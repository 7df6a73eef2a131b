/*
 * Shows one of two objects to match an on/off flag; toggleButton plays a click and flips the flag,
 * and Start applies startSelected unless preventAutoStart leaves both objects as they are.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPauseToggleButton : MonoBehaviour {

    public GameObject selected;
    public GameObject deSelected;
    public bool startSelected;
    public bool isSelected;
    public bool preventAutoStart;
	
	void Start () {
        if (preventAutoStart) return;
        setToggleToSelected(startSelected);
	}

    public void toggleButton() {
        MenuAudioManager.playClickSound();
        setToggleToSelected(!isSelected);
    }

    public void setToggleToSelected(bool setSelected) {
        isSelected = setSelected;
        updateImages();
    }

    private void updateImages() {
        selected.SetActive(isSelected);
        deSelected.SetActive(!isSelected);
    }
}
