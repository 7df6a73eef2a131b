/*
 * Drives the pause-screen top bar. Start disables the game-mode menu and marks every child top-bar
 * button as on pause. onClick closes all panels and, by screen type, sets the flag that tells the
 * next TopBarMenu.Start which play toggle to turn on.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 108

public class TopBarGameUI : MonoBehaviour {

	public enum ScreenType {HOME = 0, MISSION = 1, FREE_FLIGHT = 2};
	
	public MenuGameModes menuGameModes;
	public TopBarMenu topbar;
	public Image imageHome;
	public Sprite sptFinished;

	// Use this for initialization
	void Start () {
		menuGameModes.enabled = false;

		TopBarMenuButton[] menus = GetComponentsInChildren<TopBarMenuButton>();

		for (int i = 0; i < menus.Length; i++) {
			menus[i].isOnPause = true;
		}
	}

	public void onClick(int screenType) {
		//deselect old
		for (int i = 0; i < topbar.AllPanels.Length; i++)
			topbar.AllPanels[i].SetActive(false);

        switch (screenType) {
			case (int)ScreenType.HOME:
                // HOME picks the mission flag when the stored game mode contains "MISSION", and
                // the free-flight flag otherwise, including when none is stored; values outside
                // the enum only close panels.
                string gameMode = PlayerPrefs.GetString("GAME_MODE", "");
                if (gameMode.IndexOf("MISSION") >= 0)
                    topbar.OnQuitPressedByMissionButton();
                else
                    topbar.OnQuitPressedByFreeFlightButton();
                break;

			case (int)ScreenType.FREE_FLIGHT:
                topbar.OnQuitPressedByFreeFlightButton();
                break;

			case (int)ScreenType.MISSION:
                topbar.OnQuitPressedByMissionButton();
                break;
        }
	}
}
