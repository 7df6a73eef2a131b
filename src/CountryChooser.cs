/*
 * Flag picker panel. Start gives each CountryFlagButton its index and a reference back to this
 * chooser. Clicks come in through setFlag, and selectThisFlag copies the chosen sprite to the menu
 * and profile images, then closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountryChooser : MonoBehaviour
{
    public CountryFlagButton[] lstFlags;

    public Image imgFlagToChoose;

    public Image imgFlagMenu;
    public Image imgFlagProfile;

    int lastIndex;

    void Start()
    {
        // lastIndex starts from the saved choice, so confirming without clicking keeps the
        // previous flag.
        lastIndex = PlayerPrefs.GetInt(CountryFlagManager.PLAYER_PREF_FLAG, 0);
        for (int i=0; i<lstFlags.Length; i++)
        {
            lstFlags[i].chooser = this;
            lstFlags[i].myIndex = i;
        }
    }

    public void setFlag(int index)
    {
        lastIndex = index;
        // The index is saved at click time, before selectThisFlag confirms it.
        PlayerPrefs.SetInt(CountryFlagManager.PLAYER_PREF_FLAG, index);
        imgFlagToChoose.sprite = lstFlags[index].GetComponent<Image>().sprite;
    }

    public void selectThisFlag()
    {
        imgFlagToChoose.sprite = lstFlags[lastIndex].GetComponent<Image>().sprite;
        if (imgFlagMenu != null)
        {
            imgFlagMenu.sprite = imgFlagToChoose.sprite;
        }
        imgFlagProfile.sprite = imgFlagToChoose.sprite;
        gameObject.SetActive(false);
    }
}
