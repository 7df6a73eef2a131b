/*
 * A menu option whose isOn state shows or hides its selected image; a click turns it on and
 * reports itself to the game options menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleMenuOptions : MonoBehaviour {
    public Image selected;
    public Image background;
    public bool isOn;
    public MenuGameOptions menuGameOptions;

    void Start() {
        setState(isOn);
    }
    public void setState(bool presentState) {
        isOn = presentState;
        selected.enabled = isOn;
    }

    public void onClick() {
        setState(true);
        menuGameOptions.onToggleOptionSelection(this);
    }
}
