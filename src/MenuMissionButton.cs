/*
 * Builds one node of a mission map, where each node is a toggle. SetupValues reads the node's
 * saved completion flag and decides whether it is unlocked. A completed node also unlocks its
 * children, so every node must run SetupValues before any node runs SetupVisuals. SetupVisuals
 * then picks the done, unlocked or locked sprite pair. When the toggle turns on, OnValueChanged
 * stores the selected mission, fills the shared info card, and passes this node to the fly button
 * and its aircraft list to the aircraft selection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class MenuMissionButton : MonoBehaviour
{
    #region ATTRIBUTES
    [Header("Mission Info")]
    public Mission.Category category;
    public int number;
    public string title;
    public string[] airplaneBundles;

    [TextArea]
    public string description;

    public Sprite image;

    [Space(10)]
    public MenuMissionButton[] children;

    [Space(10)]
    public Sprite[] lockedSprites;
    public Sprite[] unlockedSprites;
    public Sprite[] doneSprites;

    [HideInInspector]
    public bool unlocked;
    [HideInInspector]
    public bool done;

    MenuMissionInfo missionInfo;
    Toggle button;
    #endregion

    #region UNITY
    private void Awake()
    {
        missionInfo = FindObjectOfType<MenuMissionInfo>();
        button = GetComponent<Toggle>();

        // The bool argument is dropped because OnValueChanged reads the toggle's isOn state
        // itself.
        button.onValueChanged.AddListener((bool _) =>
        {
            OnValueChanged();
        });
    }
    #endregion

    #region METHODS
    public void SetupValues(){
        // For example, category Private, number 3 and title "Climb" give "MISSION_Private 3 -
        // Climb". A missing key reads as 0, which means not done.
        string missionKey = "MISSION_" + category.ToString() + " " + number + " - " + title;
        done = PlayerPrefs.GetInt(missionKey) != 0;

        // unlocked is only ever set to true here. Otherwise it keeps any true value that a
        // completed parent wrote during the same setup pass.
        if (TGTools.Billing.IsPurchased("unlocksmissions"))
        {
            unlocked = true;
        }
        else if (transform.GetSiblingIndex() == 0)
        {
            unlocked = true;
        }

        if (done)
        {
            // Null entries are skipped so that gaps in the inspector array are allowed.
            for (int i = 0; i < children.Length; i++)
            {
                if (children[i] != null)
                {
                    children[i].unlocked = true;
                }
            }
        }
    }

    public void SetupVisuals()
    {
        Image bg = GetComponent<Image>();
        // Index 0 of each sprite array is the node background and index 1 is the icon on its first
        // child.
        Image ic = transform.GetChild(0).GetComponent<Image>();

        // Done takes priority over unlocked, so a completed node never shows the unlocked look.
        if (done)
        {
            bg.sprite = doneSprites[0];
            ic.sprite = doneSprites[1];
            return;
        }

        if (unlocked)
        {
            bg.sprite = unlockedSprites[0];
            ic.sprite = unlockedSprites[1];
        }
        else
        {
            bg.sprite = lockedSprites[0];
            ic.sprite = lockedSprites[1];
        }
    }

    public void OnValueChanged()
    {
        // Turning the toggle off does nothing. Only the newly selected node updates the shared
        // panels.
        if (!button.isOn)
            return;

        print(category.ToString());

        // This is the same text as the completion key in SetupValues, without the "MISSION_"
        // prefix.
        PlayerPrefs.SetString("MISSION_SELECTED_PREFAB", category.ToString() + " " +  number + " - " + title);

        missionInfo.textNumber.SetText("Mission " + number);
        missionInfo.textName.SetText(title);
        missionInfo.textDescription.SetText(description);
        missionInfo.image.sprite = image;

        MenuFlyButton.Instance.SetMissionButton(this);
        MenuMissionAircraftSelection.Instance.SetupButtons(airplaneBundles);

        MenuAudioManager.playClickSound();
    }
    #endregion
}
