/*
 * Fills the three-line mission result banner and starts its matching animation: accomplished with
 * the formatted mission time, or failed with a retry message.
 */
using UnityEngine;
using TMPro;

public class MCManager : MonoBehaviour {

    public TextMeshProUGUI textoLine0;
    public TextMeshProUGUI textoLine1;
    public TextMeshProUGUI textoLine2;

    public GameObject[] all;
    public GameObject animationAccomplished;
    public GameObject animationFailed;

    public Color colorComplete = Color.blue;
    public Color colorFailed = Color.red;

    public void missionComplete()
    {
        animationAccomplished.SetActive(true);

        textoLine0.text = "MISSION";
        textoLine1.text = "ACCOMPLISHED";
        textoLine2.text = "CONGRATULATIONS       TIME " +FormatTime(Mission.MissionTime);
        textoLine2.color = colorComplete;
    }
    public void missionFailed()
    {
        animationFailed.SetActive(true);

        textoLine0.text = "MISSION";
        textoLine1.text = "FAILED";
        textoLine2.text = "YOU NEED TO TRY AGAIN";
        textoLine2.color = colorFailed;
    }


    /// <summary>
    /// Minutes and seconds are floored and zero-padded to two digits, so 125.7 gives 02:05. Minutes
    /// past 99 simply print more digits.
    /// </summary>
    public string FormatTime (float seconds)
    {
        int whole_minutes = Mathf.FloorToInt (seconds / 60.0f);
        int whole_seconds = Mathf.FloorToInt (seconds - whole_minutes * 60);

        return ((whole_minutes < 10) ? "0" : string.Empty) + whole_minutes.ToString() + ":" + 
            ((whole_seconds < 10) ? "0" : string.Empty) + whole_seconds.ToString();
    }
}
