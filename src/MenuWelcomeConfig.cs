/*
 * Fills the welcome panel with the player's name, rank, flight hours and flag, and refills it
 * whenever social information updates. Start subscribes to that event and OnDestroy unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuWelcomeConfig : MonoBehaviour {
    public TextMeshProUGUI PlayerName;
    public TextMeshProUGUI PlayerSkillLevel, FlightHours;

    public Image playerFlag;

    public MenuProfile menuProfile;
    public CountryChooser countryChooser;

    void Start() {
        menuProfile.StartCustom();
        TGTools.Social.onUpdatedSocialInformation += OnUpdatedSocial;
        UpdateSkillLevelAndsHours();
        PlayerName.text = TGTools.Social.GetUserName();
    }

    private void OnUpdatedSocial(Texture2D playerPhoto, string playerName) {
        PlayerName.text = playerName;
        UpdateSkillLevelAndsHours();
    }

    void UpdateSkillLevelAndsHours() {
        // FlightHours is in seconds; rank and hours are written as the top bar writes its own.
        int minutesPlayed = (int)GameManager.FlightHours / 60;
        TopBarMenu topBarMenu = FindObjectOfType<TopBarMenu>();
        PlayerSkillLevel.text = topBarMenu.getLevel(minutesPlayed);
        FlightHours.text = "Flight Hours: " + topBarMenu.getClock(minutesPlayed);
        // The stored flag id indexes the chooser's flag list directly, so it must lie within that
        // list.
        int playerFlagId = PlayerPrefs.GetInt(CountryFlagManager.PLAYER_PREF_FLAG);
        playerFlag.sprite = countryChooser.lstFlags[playerFlagId].GetComponent<Image>().sprite;
    }

    void OnDestroy() {
        if (TGTools.Social != null) {
            TGTools.Social.onUpdatedSocialInformation -= OnUpdatedSocial;
        }
    }
}
