/*
 * Mirrors two source TextMeshPro labels onto two target labels, copying each label's text,
 * anchored position and size, once at Start and again on every onClick call.
 */
using UnityEngine;
using TMPro;

public class SubscriptionCopyText : MonoBehaviour
{
    public TextMeshProUGUI priceFrom;
    public TextMeshProUGUI textFrom;
    public TextMeshProUGUI priceTo;
    public TextMeshProUGUI textTo;

    // Start is called before the first frame update
    void Start()
    {
        updateSelectButton();
    }

    /// <summary>
    /// Copies only anchoredPosition and sizeDelta, so anchors, pivot and font settings on the
    /// targets stay as they are; the copies line up with the sources only when both sets share the
    /// same anchors.
    /// </summary>
    public void updateSelectButton()
    {
        //copy texts
        priceTo.text = priceFrom.text;
        textTo.text = textFrom.text;

        //copy positions and sizes
        RectTransform priceToRt = priceTo.GetComponent<RectTransform>();
        RectTransform textToRt = textTo.GetComponent<RectTransform>();
        RectTransform priceFromRt = priceFrom.GetComponent<RectTransform>();
        RectTransform textFromRt = textFrom.GetComponent<RectTransform>();
        priceToRt.anchoredPosition = priceFromRt.anchoredPosition;
        priceToRt.sizeDelta = priceFromRt.sizeDelta;
        textToRt.anchoredPosition = textFromRt.anchoredPosition;
        textToRt.sizeDelta = textFromRt.sizeDelta;
    }

    public void onClick()
    {
        // Running the copy again picks up any text the source labels gained after Start.
        updateSelectButton();
    }
}
