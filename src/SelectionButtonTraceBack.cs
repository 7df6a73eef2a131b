/*
 * Routes a menu button's click to the free-flight selection as a family, aircraft or livery pick,
 * after playing the click sound.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelectionButtonTraceBack : MonoBehaviour {
    public bool isFamily;
    public bool isAircraft;
    public bool isLivery;

    private MenuFreeFlightSelection freeFlightSelection;
    public int numberAux;
    public void configure(MenuFreeFlightSelection freeFlightSelection) {
        this.freeFlightSelection = freeFlightSelection;
        // configure must run before any click, since onClick uses the stored selection; each call
        // adds one more listener.
        GetComponent<Button>().onClick.AddListener(delegate { onClick(); });
    }
    public void onClick() {
        MenuAudioManager.playClickSound();
        // The flags are checked separately, so one click can make several picks.
        if (isFamily) {
            freeFlightSelection.setFamily(gameObject);
        }
        if (isAircraft) {
            freeFlightSelection.SetAircraft(gameObject);
        }
        if (isLivery) {
            freeFlightSelection.SetLivery(gameObject);
        }
    }
}
