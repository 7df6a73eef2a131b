// Stand-in for the studio SDK's subscription screen (TGTools.Subscription): Show/HideSubscriptionCanvas show and
// hide it. Like the SDK, it builds its canvas from its prefab, here the resource "TGSubscriptionCanvas" if the
// host registered one (kept across scene loads); canvasVisible tells whether the screen is up.
using UnityEngine;

public class TGSubscription : MonoBehaviour
{
    public const string CanvasResource = "TGSubscriptionCanvas";

    public bool canvasVisible;
    public GameObject subscriptionCanvas;

    public void ShowSubscriptionCanvas()
    {
        if (subscriptionCanvas == null)
        {
            GameObject prefab = Resources.Load(CanvasResource) as GameObject;
            if (prefab != null)
            {
                subscriptionCanvas = (GameObject)Object.Instantiate(prefab);
                subscriptionCanvas.name = CanvasResource;
                Object.DontDestroyOnLoad(subscriptionCanvas);
            }
        }
        if (subscriptionCanvas != null)
            subscriptionCanvas.SetActive(true);
        canvasVisible = true;
    }

    public void HideSubscriptionCanvas()
    {
        if (subscriptionCanvas != null)
            subscriptionCanvas.SetActive(false);
        canvasVisible = false;
    }
}
