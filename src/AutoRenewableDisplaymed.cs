/*
 * Hides the disclaymed object at start and closes the subscription canvas whenever Escape, the
 * Android back button, is pressed.
 */
using UnityEngine;

public class AutoRenewableDisplaymed : MonoBehaviour
{
    public GameObject disclaymed;

    void Start()
    {
        disclaymed.SetActive(false);
    }


    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TGTools.Subscription.HideSubscriptionCanvas();
        }
    }
}
