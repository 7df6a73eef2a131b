/*
 * Each time the object is enabled, disables myButton if inappBundle is already owned; nothing here
 * turns it back on.
 */
using System.Resources;
using UnityEngine;
using UnityEngine.UI;

public class CheckInappOwned : MonoBehaviour
{
    public string inappBundle;
    public Button myButton;

    void OnEnable()
    {
        if (TGTools.Billing.IsPurchased(inappBundle))
        {
            myButton.interactable = false;
        }
    }
}
