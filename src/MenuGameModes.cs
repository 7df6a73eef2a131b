/*
 * Switches the menu between missions, free flight and home according to the top bar's toggles,
 * setting the matching selection panel, header text and fly-button context. SetupGameMode runs at
 * Start and checks the mission toggle first, then the aircraft toggle, with home as the fallback.
 * The fly-button context is only changed outside the game scene. Afterwards the open or closed
 * background is shown, depending on whether any toggle in buttons is on.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuGameModes : MonoBehaviour
{
    public Toggle[] buttons;
    [Space(5)]
    public GameObject backgroundClosed;
    public GameObject backgroundOpen;
    [Space(5)]
    public GameObject selectionFreeFlight;
    public GameObject selectionMissions;
    [Space(5)]
    public TextMeshProUGUI headerText;
    [Space(5)]
    public TopBarMenu topBarMenu;
    public TopBarMenuButton homeButton;
    private MenuPanelAircraft menuPanel;
    public bool isGameScene;

    void Start()
    {
        SetupGameMode();
    }

    /// <summary>
    /// Finds the aircraft panel on first use, then closes its family, aircraft and livery lists.
    /// </summary>
    public void CloseAllScrolls()
    {
        if (menuPanel == null)
        {
            menuPanel = UnityEngine.Object.FindObjectOfType<MenuPanelAircraft>();
        }

        menuPanel.closeFamily();
        menuPanel.closeAircraft();
        menuPanel.closeLivery();
    }

    public void TogglePanel(GameObject panel)
    {
        panel.SetActive(!panel.activeSelf);
    }

    public void SetupGameMode()
    {
        bool isAnyMenuActive = false;
        if (topBarMenu.missionButton.isOn)
        {
            if (selectionFreeFlight != null)
            {
                selectionFreeFlight.SetActive(false);
            }
            
            if (selectionMissions != null)
            {
                selectionMissions.SetActive(true);
            }
            
            if(headerText)
            {
                headerText.text = "Missions";
            }

            topBarMenu.OnlyClosePanels();

            if (isGameScene == false)
            {
                MenuFlyButton.Instance.ChangeContext(MenuFlyButton.FlyButtonContext.MissionScreen);
            }
        }
        else if (topBarMenu.aircraftButton.isOn)
        {
            if (selectionFreeFlight != null)
            {
                selectionFreeFlight.SetActive(true);
            }

            if (selectionMissions != null)
            {
                selectionMissions.SetActive(false);
            }

            if (headerText != null)
            {
                headerText.text = "Free Flight";
            }

            topBarMenu.OnlyClosePanels();

            if (isGameScene == false)
            {
                MenuFlyButton.Instance.ChangeContext(MenuFlyButton.FlyButtonContext.FreeFlightScreen);
            }
        }
        else
        {
            if (selectionFreeFlight != null)
            {
                selectionFreeFlight.SetActive(true);
            }

            if (selectionMissions != null)
            {
                selectionMissions.SetActive(false);
            }

            if (headerText != null)
            {
                headerText.text = "Welcome";
            }

            // Home is used when neither toggle is on; it resets the top bar and fires the home
            // button.
            topBarMenu.OnHomePressed();
            homeButton.onClick();

            if (isGameScene == false)
            {
                MenuFlyButton.Instance.ChangeContext(MenuFlyButton.FlyButtonContext.HomeScreen);
            }
        }

        // Checks only the buttons array, not the top bar toggles tested above.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].isOn)
            {
                isAnyMenuActive = true;
                break;
            }
        }

        if (backgroundClosed)
        {
            backgroundClosed.SetActive(!isAnyMenuActive);
        }

        if (backgroundOpen)
        {
            backgroundOpen.SetActive(isAnyMenuActive);
        }
    }
}
