/*
 * Dims and restores a set of HUD graphics while a blocking panel is up. CreateUiElementsList
 * snapshots every Image and TextMeshProUGUI under targetParents together with its alpha at that
 * moment. FreezeUI shows the panel and scales each current alpha by a factor, and UnfreezeUI hides
 * the panel, restores the snapshot alphas and then calls namesFade.Initialize. Until the list is
 * built, freezing and unfreezing only toggle the panel.
 */
using System.Collections.Generic;

using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class HUDInputBlocker : MonoBehaviour
{
    /// <summary>
    /// Exactly one of image or text is set per instance, and the other stays null.
    /// </summary>
    public class UiElement
    {
        public Image image;
        public TextMeshProUGUI text;
        public float originalOpacity;        
        
        public UiElement(Image image, float originalOpacity)
        {
            this.image = image;
            this.originalOpacity = originalOpacity;
        }

        public UiElement(TextMeshProUGUI text, float originalOpacity)
        {
            this.text = text;
            this.originalOpacity = originalOpacity;
        }
    }

    public GameObject inputBlockerPanel;
    public GameObject[] targetParents;
    public HUDNamesFade namesFade;
    List<UiElement> uiElements = new List<UiElement>();

    public void CreateUiElementsList()
    {
        // Clearing first lets the snapshot be retaken without duplicate entries, and the alpha
        // stored here is what UnfreezeUI returns to.
        uiElements.Clear();
        for (int p = 0; p < targetParents.Length; p++)
        {
            // Without an includeInactive argument these searches skip inactive children but
            // include the parent's own component.
            Image[] foundImages = targetParents[p].GetComponentsInChildren<Image>();
            TextMeshProUGUI[] foundTexts = targetParents[p].GetComponentsInChildren<TextMeshProUGUI>();

            for (int i = 0; i < foundImages.Length; i++)
            {
                uiElements.Add(new UiElement(foundImages[i], foundImages[i].color.a));
            }

            for (int i = 0; i < foundTexts.Length; i++)
            {
                uiElements.Add(new UiElement(foundTexts[i], foundTexts[i].color.a));
            }
        }        
    }

    public void UnfreezeUI()
    {
        inputBlockerPanel.SetActive(false);
        Color oldColor, newColor;
        for (int i = 0; i < uiElements.Count; i++)
        {
            if (uiElements[i].image)
            {
                oldColor = uiElements[i].image.color;
                newColor = new Color(oldColor.r, oldColor.g, oldColor.b, uiElements[i].originalOpacity);
                uiElements[i].image.color = newColor;
            }
            else
            {
                oldColor = uiElements[i].text.color;
                newColor = new Color(oldColor.r, oldColor.g, oldColor.b, uiElements[i].originalOpacity);
                uiElements[i].text.color = newColor;
            }
        }
        namesFade.Initialize();
    }

    public void FreezeUI(float opacity)
    {
        inputBlockerPanel.SetActive(true);
        Color oldColor, newColor;
        for (int i = 0; i < uiElements.Count; i++)
        {
            if (uiElements[i].image)
            {
                oldColor = uiElements[i].image.color;
                // The factor multiplies the current alpha, so two FreezeUI(0.5) calls take 0.8 to
                // 0.4 and then to 0.2, yet UnfreezeUI still restores 0.8.
                newColor = new Color(oldColor.r, oldColor.g, oldColor.b, opacity * oldColor.a);
                uiElements[i].image.color = newColor;
            }
            else
            {
                oldColor = uiElements[i].text.color;
                newColor = new Color(oldColor.r, oldColor.g, oldColor.b, opacity * oldColor.a);
                uiElements[i].text.color = newColor;
            }
        }
    }
}
