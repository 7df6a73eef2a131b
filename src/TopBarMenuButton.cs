/*
 * A selectable top-bar tab that colours its bar and icon by state, and each click leaves at most
 * one tab in lstMenuButtons selected. Outside pause, clicks on the mission or aircraft tab are
 * ignored while the menu's matching Toggle is off. On pause, each click clears the go-to-menu
 * flags, and selecting a non-popup tab opens the confirmation box. When a click leaves no tab
 * selected, the last non-popup tab is re-clicked outside pause, or every panel is closed on pause.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopBarMenuButton : MonoBehaviour {
    public Image imgBar;
    public Image imgIcon;
    public bool isSelected;
    public TopBarMenu topBarMenu;
    private MenuGameModes gameModes;
    private MenuSpawnController menuSpawn;
    public bool isPopup;
    public Color colorDeselectedIcon = Color.white;
    public Color colorDeselectedBar = Color.blue;
    public Color colorSelected = Color.green;
    public bool isOnPause;
    public bool iconNeverLoseColor;

	// Use this for initialization
	void Start () {
        if (gameModes == null) gameModes = FindObjectOfType<MenuGameModes>();
        if (menuSpawn == null) menuSpawn = FindObjectOfType<MenuSpawnController>();
		setStateSelection (isSelected);
    }

    void updateColors() {
        imgBar.color = isSelected ? colorSelected : colorDeselectedBar;
        // iconNeverLoseColor keeps the icon in colorSelected whatever the state.
        imgIcon.color = iconNeverLoseColor ? colorSelected : isSelected ? colorSelected : colorDeselectedIcon;
    }

    public void setStateSelection(bool setSelected) {
        isSelected = setSelected;
        updateColors();

        // Only non-popup tabs become lastSelectedScreen, the tab restored when everything is
        // deselected.
        if (!isPopup && isSelected) {
            topBarMenu.lastSelectedScreen = this;
        }
    }

	public void onClick() {
        if (isOnPause) {
            topBarMenu.CloseMessageBox();
        }

        if (isOnPause) {
            executeActionsOnClick();

            if (!isPopup) {
                if (isSelected) {
                    topBarMenu.OpenMessageBox();
                }
                else {
                    topBarMenu.CloseMessageBox();
                }
            }
        }
        else {
            bool aircraftLocked = topBarMenu.aircraftMenuButton == this && topBarMenu.aircraftButton.isOn == false;
            bool missionLocked = topBarMenu.missionMenuButton == this && topBarMenu.missionButton.isOn == false;

            if (!aircraftLocked && !missionLocked)
                executeActionsOnClick();

            MenuAudioManager.playClickSound();
        }
    }

    public void executeActionsOnClick() {
        setStateSelection(!isSelected);

        //deselect old
        for (int i = 0; i < topBarMenu.lstMenuButtons.Length; i++) {
            if (topBarMenu.lstMenuButtons[i] != this) {
                topBarMenu.lstMenuButtons[i].setStateSelection(false);
            }
        }

        bool closeAll = true;
        for (int i = 0; i < topBarMenu.lstMenuButtons.Length; i++) {
            if (topBarMenu.lstMenuButtons[i].isSelected) closeAll = false;
        }

        // E.g. clicking the already selected screen tab A outside pause deselects it, finds none
        // selected and re-clicks A, so A ends selected again; a popup clicked twice instead hands
        // selection back to A.
        if (closeAll) {
            if (!isOnPause) {
                if (topBarMenu.lastSelectedScreen != null)
                    topBarMenu.lastSelectedScreen.onClick();
            } else {
                topBarMenu.OnButtonPressed(null);
            }
        }
    }
}
