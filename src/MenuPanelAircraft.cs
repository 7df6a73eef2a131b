/*
 * Controls the aircraft panel, which has three pickers: family, aircraft and livery. Each picker
 * swaps its image for a scroll list. Opening one picker closes the other two, and a selection
 * callback stores the choice and closes its picker. When only one aircraft or livery exists, the
 * list does not open; instead Update fades a notice in over 100 frames, holds it for 300 frames,
 * then fades it out. lockButtons disables the aircraft and livery pickers and shows a loading
 * sprite while locked.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuPanelAircraft : MonoBehaviour {
    #region ATTRIBUTES
    public Image imgFamily;
    public Image imgAircraft;
    public Image imgLivery;
    public GameObject scrollFamily;
    public GameObject scrollAircraft;
    public GameObject scrollLivery;
    public HorizontalLayoutGroup familyParentReposition;
    public HorizontalLayoutGroup aircraftParentReposition;
    public HorizontalLayoutGroup liveryParentReposition;
    public GameObject closeButton;
    public TextMeshProUGUI textOnlyOne;
    private int indexFamily;
    /// <summary>
    /// Start replaces these defaults with the family container's width and its first child's
    /// spacing.
    /// </summary>
    private float buttonWidthFamily = 490f;
    private float spacingFamily = -40;
    private Button btnAircraft;
    private Button btnLivery;
    public Sprite loadingSprite;
    private bool haveOnlyOneAircraft;
    private bool haveOnlyOneLivery;

    public PromoItemsManager promoItens;

    private bool fadeInText;
    private Color textColor;
    private int fadeFrames;
    private bool wait;
    private int waitFrames;
    #endregion

    void Start(){
        buttonWidthFamily = familyParentReposition.transform.GetComponent<RectTransform>().sizeDelta.x;
        spacingFamily = familyParentReposition.transform.GetChild(0).GetComponent<HorizontalLayoutGroup>().spacing;

        btnAircraft = imgAircraft.GetComponent<Button>();
        btnLivery = imgLivery.GetComponent<Button>();

        TOD_Time todTime = FindObjectOfType<TOD_Time>();
        // Clock progression is switched off on the first TOD_Time found while this panel is in
        // use.
        todTime.ProgressTime = false;
    }

    public void setFamilySelected(Sprite spriteSelected, int index)
    {
        indexFamily = index;
        imgFamily.sprite = spriteSelected;
        closeFamily();
    }

    public void setAircraftSelected(Sprite spriteSelected, bool haveOnlyOne)
    {
        haveOnlyOneAircraft = haveOnlyOne;
        imgAircraft.sprite = spriteSelected;
        closeAircraft();
    }

    public void setLiverySelected(Sprite spriteSelected, bool haveOnlyOne){
        haveOnlyOneLivery = haveOnlyOne;
        imgLivery.sprite = spriteSelected;
        closeLivery();
    }

    public void openFamily(){
        MenuAudioManager.playClickSound();
        imgFamily.gameObject.SetActive(false);
        scrollFamily.SetActive(true);

        // Shifts the family row left so the selected family is in view. For example, width 490,
        // spacing -40 and index 2 give (980 - 80) * -1 = -900.
        familyParentReposition.padding.left = (int)((buttonWidthFamily * indexFamily) + (spacingFamily * indexFamily)) * -1;

        closeAircraft();
        closeLivery();

        StartCoroutine(ScrollBugCorrection(0));
    }

    IEnumerator ScrollBugCorrection(int index)
    {
        // After two end-of-frame waits, the matching layout group is disabled. The children stay
        // where the group last placed them, and each close method turns the group back on.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        if(index == 0)
            familyParentReposition.enabled = false;
        else if (index == 1)
            aircraftParentReposition.enabled = false;
        else if (index == 2)
            liveryParentReposition.enabled = false;
    }

    public void closeFamily(){
        imgFamily.gameObject.SetActive(true);
        scrollFamily.SetActive(false);

        familyParentReposition.enabled = true;
    }

    public void openAircraft(){
        MenuAudioManager.playClickSound();

        // With a single version, the image stays shown and only the notice fades in.
        if (haveOnlyOneAircraft)
        {
            textOnlyOne.text = "ONLY ONE VERSION OF THIS AIRCRAFT IS AVAILABLE.";
            fadeInText = true;
        }
        else
        {
            imgAircraft.gameObject.SetActive(false);
            scrollAircraft.SetActive(true);
        }

        // The other pickers close so that only one list is open at a time.
        closeFamily();
        closeLivery();

        StartCoroutine(ScrollBugCorrection(1));
    }

    public void closeAircraft(){
        imgAircraft.gameObject.SetActive(true);
        scrollAircraft.SetActive(false);

        aircraftParentReposition.enabled = true;
    }

    public void openLivery(){
        MenuAudioManager.playClickSound();
        if (haveOnlyOneLivery)
        {
            textOnlyOne.text = "ONLY ONE AIRLINE IS AVAILABLE FOR THIS AIRCRAFT.";
            fadeInText = true;
        }
        else
        {
            imgLivery.gameObject.SetActive(false);
            scrollLivery.SetActive(true);
        }

        closeFamily();
        closeAircraft();

        StartCoroutine(ScrollBugCorrection(2));
    }

    void Update()
    {
        if (fadeInText)
        {
            textOnlyOne.gameObject.SetActive(true);
            // The clamp restarts a fade-in from 0, because the idle branch keeps counting
            // fadeFrames down. At frame 50 the alpha is 0.5.
            fadeFrames = fadeFrames < 0 ? 0 : fadeFrames + 1;
            fadeInText = fadeFrames < 100;
            textColor = textOnlyOne.color;
            textColor.a = fadeFrames / 100f;
            textOnlyOne.color = textColor;
            // Once fadeFrames reaches 100, the fade-in ends and the 300-frame hold begins.
            wait = !fadeInText;
            waitFrames = 0;
        }
        else if (wait)
        {
            waitFrames++;
            wait = waitFrames < 300;
        }
        else
        {
            // The fade-out lowers the alpha by 0.01 per frame and hides the text once fadeFrames
            // goes below 0.
            fadeFrames--;
            textColor = textOnlyOne.color;
            textColor.a = fadeFrames / 100f;
            textOnlyOne.color = textColor;

            if (fadeFrames < 0)
                textOnlyOne.gameObject.SetActive(false);
        }
    }

    public void closeLivery()
    {
        imgLivery.gameObject.SetActive(true);
        scrollLivery.SetActive(false);

        liveryParentReposition.enabled = true;
    }

    public void lockButtons(bool lockButtons){
        // The buttons are fetched here too, in case this is called before Start has cached them.
        if (btnAircraft == null)
            btnAircraft = imgAircraft.GetComponent<Button>();

        if (btnLivery == null)
            btnLivery = imgLivery.GetComponent<Button>();

        btnAircraft.interactable = lockButtons == false;
        btnLivery.interactable = lockButtons == false;

        if (lockButtons){
            imgAircraft.sprite = loadingSprite;
            imgLivery.sprite = loadingSprite;
        }
    }
}
