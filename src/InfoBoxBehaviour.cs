/*
 * Shows a two-line message box: ShowMessage activates the box object, fills the upper and lower
 * texts, then fires the animator's PlayAnimation trigger so the box animates in.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class InfoBoxBehaviour : MonoBehaviour
{

    public Animator myAnimator;

    public TextMeshProUGUI upperText;

    public TextMeshProUGUI lowerText;

    public Image fadeImage;

    public GameObject infoBoxObject;

    public void ShowMessage(string upperMessage, string lowerMessage)
    {
        infoBoxObject.SetActive(true);
        upperText.text = upperMessage;
        lowerText.text = lowerMessage;

        myAnimator.SetTrigger("PlayAnimation");
    }


}
