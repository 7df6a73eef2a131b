// Stand-in for the studio SDK's store item button (TGMenuItemButton, a component beside a Button): when the
// button is pressed it points its menuBuyButton at its product and raises onMenuItemSelected with the bundle
// (its bundle field, or its GameObject's name, as the family buttons are named after their family).
using System;
using UnityEngine;
using UnityEngine.UI;

public class TGMenuItemButton : MonoBehaviour
{
    public enum MenuLocation { FreeFlight }

    public static event Action<string> onMenuItemSelected;

    public string bundle;
    public MenuLocation menuLocation;
    public TGMenuBuyButton menuBuyButton;

    void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
            button.onClick.AddListener(OnButtonPressed);
    }

    public void OnButtonPressed()
    {
        string selected = string.IsNullOrEmpty(bundle) ? gameObject.name : bundle;
        if (menuBuyButton != null)
            menuBuyButton.SetInApp(selected);
        onMenuItemSelected?.Invoke(selected);
    }
}
