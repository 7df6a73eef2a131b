/*
 * Loads the saved flag index into the flag images at start. On the first run only, it opens the
 * flag panel with the current flag preselected.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountryFlagManager : MonoBehaviour
{
    public Image imgFlag;
    public CountryChooser countryChooser;
    /// <summary>
    /// PlayerPrefs key shared with CountryChooser; a missing value reads as index 0.
    /// </summary>
    public static string PLAYER_PREF_FLAG = "FLAG_SELECTED";

    const string FlagShown = "FIRST_TIME_FLAG_SET";

    public GameObject PanelFlag;

    void Start()
    {
        int indexFlag = PlayerPrefs.GetInt(PLAYER_PREF_FLAG, 0);
        imgFlag.sprite = countryChooser.lstFlags[indexFlag].GetComponent<Image>().sprite;
        GetComponent<Image>().sprite = imgFlag.sprite;

        if (!PlayerPrefs.HasKey(FlagShown))
        {
            PanelFlag.SetActive(true);
            countryChooser.imgFlagToChoose.sprite = imgFlag.sprite;
            // The marker is written and saved immediately, so the panel shows once even if the
            // player closes it without choosing.
            PlayerPrefs.SetInt(FlagShown, 1);
            PlayerPrefs.Save();
        }
    }
}
