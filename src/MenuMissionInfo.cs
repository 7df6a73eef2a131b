/*
 * Holds the shared mission card fields that the selected mission button fills with its number,
 * title, description and image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuMissionInfo : MonoBehaviour
{
    #region ATTRIBUTES
    // Card Info
    [Header("Card")]
    public Image image;
    public TextMeshProUGUI textNumber;
    public TextMeshProUGUI textName;

    // Description Info
    [Header("Description")]
    public TextMeshProUGUI textDescription;
    #endregion
}
