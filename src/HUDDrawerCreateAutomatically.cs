/*
 * Sizes a drawer's black background, body and mask to fit a list of on/off items, then lays the
 * items out left to right. Each item takes widthElement plus 18 units of width in the rects.
 * Positions step by widthElement alone, starting at offsetFromStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDDrawerCreateAutomatically : MonoBehaviour
{

    public RectTransform rectBackgroundBlack;
    public RectTransform rectDrawer;
    public RectTransform rectMascaraLayout;

    public GameObject prefabOnOff;


    public float widthElement = 160;

    public float offsetFromStart = 145;

    public void createDrawer(HUDOnOffComponent[] lst)
    {
        // With 3 items at the default 160 width, each rect becomes 3*160 + 3*18 = 534 units wide;
        // height is unchanged.
        rectBackgroundBlack.sizeDelta = new Vector2(lst.Length * widthElement + (lst.Length * (9 + 9)), rectBackgroundBlack.sizeDelta.y);
        rectDrawer.sizeDelta = new Vector2(lst.Length * widthElement + (lst.Length * (9 + 9)), rectDrawer.sizeDelta.y);
        rectMascaraLayout.sizeDelta = new Vector2(lst.Length * widthElement + (lst.Length * (9 + 9)), rectMascaraLayout.sizeDelta.y);

        for (int i = 0; i < lst.Length; i++)
        {
            // With the defaults, items are placed at x = 145, 305, 465 and so on.
            lst[i].myRect.anchoredPosition = new Vector2(offsetFromStart + (widthElement * i), 0);
        }


    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
