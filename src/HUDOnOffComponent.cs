/*
 * One on/off item in a drawer: it shows the image for its current state and passes every click on
 * to its HUDDrawerComponent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HUDOnOffComponent : MonoBehaviour
{
    #region Variables

    public int index;
    public RectTransform myRect;

    public Image buttonOn;
    public Image buttonOff;
    public TextMeshProUGUI label;

    public HUDDrawerComponent drawerComponent;

    public OnOffState state;

    public void setDrawerComponent(HUDDrawerComponent component)
    {
        drawerComponent = component;
    }

    #endregion

    #region Functions

    /// <summary>
    /// Switching leaves both images as they were.
    /// </summary>
    public void changeState(OnOffState newState)
    {
        state = newState;
        if (state == OnOffState.On)
        {
            buttonOn.gameObject.SetActive(true);
            buttonOff.gameObject.SetActive(false);
        }

        if (state == OnOffState.Off)
        {
            buttonOff.gameObject.SetActive(true);
            buttonOn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The toggle is skipped while Switching, but the drawer is always told, after any state
    /// change. drawerComponent must be set first, either through setDrawerComponent or the
    /// Inspector.
    /// </summary>
    public void onClick()
    {
        MenuAudioManager.playClickSound();
        if (state != OnOffState.Switching)
        {
            changeState((state == OnOffState.On) ? OnOffState.Off : OnOffState.On);
        }

        drawerComponent.OnItemClick(this);
    }

    #endregion

    public enum OnOffState { On, Off, Switching }
}
