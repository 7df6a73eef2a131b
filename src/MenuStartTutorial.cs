/*
 * Animates a tutorial arrow that rises from its start position at 30 units per second and jumps
 * back once it has moved deslocArrow units. It fades in over the first tenth of each rise.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuStartTutorial : MonoBehaviour
{
    public RectTransform arrow;
    public Image arrowImage;
    public TMPro.TextMeshProUGUI texto;
    public Vector2 firstPositionArrow;
    bool executar; 

    public float offsetY;
    public Vector2 desloc;
    public Color c;

    public float deslocArrow = 55;
    private void Start()
    {
        firstPositionArrow = arrow.anchoredPosition;
        executar = true;
    }

    void Update()
    {
        if (executar) {
            desloc = firstPositionArrow;
            desloc.y = firstPositionArrow.y + offsetY;

            arrow.anchoredPosition = desloc;

            offsetY += Time.deltaTime * 30;

            c = arrowImage.color;

            float diferenca = deslocArrow * 0.1f;

            // With deslocArrow 55, the alpha climbs over the first 5.5 units, about 0.18 seconds,
            // and stays at 1 until the loop resets after about 1.83 seconds.
            c.a = offsetY < diferenca ? offsetY / diferenca :  1;

            arrowImage.color = c;

            if (offsetY >= deslocArrow)
            {
                offsetY = 0;
            }
        }
    }
}
