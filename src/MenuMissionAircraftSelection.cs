/*
 * Fills the mission screen's aircraft slots and mirrors the chosen slot into the free-flight
 * selection. Awake publishes the singleton and builds a map from aircraft name to family from
 * AirplanesTypeManager. SetupButtons shows one slot per given aircraft name, naming each slot
 * after its family and the paired object after the aircraft, and clicks the first slot.
 * setSelectionMask moves the highlight and selects the matching family and aircraft through
 * MenuFreeFlightSelection.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMissionAircraftSelection : MonoBehaviour
{
    public static MenuMissionAircraftSelection Instance;
    public GameObject[] buttons;
    public GameObject[] buttonsAircrafts;
    private AirplanesTypeManager airplanesTypeManager;
    private Dictionary<string, string> airplaneInfo = new Dictionary<string, string>();
    private string prefabName;
    public RectTransform buttonSelection;
    public MenuFreeFlightSelection freeFlightSelection;

    void Awake()
    {
        Instance = this;
        airplanesTypeManager = FindObjectOfType<AirplanesTypeManager>();
        SetupDictionary();
    }

    public void SetupDictionary()
    {
        if (airplanesTypeManager.lstFamilyAirplanes == null)
        {
            airplanesTypeManager.parseFile();
        }
        for (int a = 0; a < airplanesTypeManager.lstFamilyAirplanes.Count; a++)
        {
            for (int i = 0; i < airplanesTypeManager.lstFamilyAirplanes[a].lstAircrafts.Count; i++)
            {
                // Dictionary.Add throws if an aircraft name appears in two families.
                airplaneInfo.Add(airplanesTypeManager.lstFamilyAirplanes[a].lstAircrafts[i], airplanesTypeManager.lstFamilyAirplanes[a].familyName);
            }
        }
    }

    public void SetupButtons(string[] prefabNames)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Slots beyond the number of given names are hidden.
            if ((prefabNames.Length - 1) < i)
            {
                buttons[i].SetActive(false);
            }
            else
            {
                buttons[i].SetActive(true);

                prefabName = prefabNames[i];
                var resourceGO = (GameObject)Resources.Load("MenuButtons/Aircraft/" + prefabName);
                Sprite sprite = resourceGO.GetComponent<Image>().sprite;

                buttons[i].GetComponent<Image>().sprite = sprite;
                // The indexer throws KeyNotFoundException for a name that no family lists.
                buttons[i].name = airplaneInfo[prefabName];
                buttonsAircrafts[i].name = prefabName;
                buttons[i].GetComponent<ButtonMissionCheckAircraft>().setupButtonWithState();

                Button button = buttons[i].GetComponent<Button>();

                if (i == 0 && button != null)
                {
                    button.onClick.Invoke();
                    setSelectionMask(i);
                }
            }
        }
    }

    public void setSelectionMask(int index)
    {
        // Parents the highlight to the slot and centers it.
        buttonSelection.transform.SetParent(buttons[index].transform, true);
        buttonSelection.anchoredPosition = Vector2.zero;

        for (int i = 0; i < freeFlightSelection.familyButtons.Count; i++)
        {
            if (freeFlightSelection.familyButtons[i].name == buttons[index].name)
            {
                freeFlightSelection.setFamily(freeFlightSelection.familyButtons[i]);

                // The aircraft is looked up among the aircraft buttons current after setFamily.
                for (int j = 0; j < freeFlightSelection.aircraftButtons.Count; j++)
                {
                    if (freeFlightSelection.aircraftButtons[j].name == buttonsAircrafts[index].name)
                    {
                        freeFlightSelection.SetAircraft(freeFlightSelection.aircraftButtons[j]);
                        break;
                    }
                }
                break;
            }
        }
    }
}
