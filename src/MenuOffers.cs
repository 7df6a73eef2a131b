/*
 * Each time the offers screen opens, it can scroll back to its horizontal start and tell the fly
 * button singleton it is on the offers screen. The flag is cleared again when the screen closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuOffers : MonoBehaviour
{
    private RectTransform content;
    public bool forceContentPositionReset = true;

    private void Awake()
    {
        content = GetComponentInChildren<ScrollRect>().content;
    }

    void OnEnable()
    {
        if (forceContentPositionReset)
        {
            // Only x is reset. The vertical scroll position is kept.
            content.anchoredPosition = new Vector2(0f, content.anchoredPosition.y);
        }

        // If there is no fly button in the scene, the flag is not set.
        if (MenuFlyButton.Instance == null)
            return;

        MenuFlyButton.Instance.isOnOffersScreen = true;
    }

    void OnDisable()
    {
        if (MenuFlyButton.Instance == null)
            return;

        MenuFlyButton.Instance.isOnOffersScreen = false;
    }
}
