/*
 * Each time it is enabled outside free-flight mode, it disables the play-video button and replaces
 * its caption with an explanation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class PauseBestMomentsDisabler : MonoBehaviour {

    public TextMeshProUGUI textBestMoments;
    public Button playVideoBtn;

    void OnEnable () {
        if (GameManager.instance.gameMode != "FREEFLIGHT") {
            playVideoBtn.interactable = false;
            textBestMoments.text = "Best moments only available at Free Flight";
        }
    }
}
