/*
 * Maps a press or drag inside this rectangle to a wind vector kept inside the unit circle. It
 * moves a pointer marker to that spot and, when a wind sock exists, sends it a strength and
 * heading.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class MenuWeatherWind : MonoBehaviour, IPointerDownHandler, IDragHandler {
    public RectTransform pointer;
    RectTransform myRect;
    Vector2 wind;
    public TGWindSock windSock;
    Vector2 convertedPos;

    void ConvertPoint(PointerEventData eventData) {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myRect, eventData.position, eventData.pressEventCamera, out convertedPos);

        //convert it to -1 and 1
        convertedPos.x = -convertedPos.x / (myRect.rect.width / 2f);
        convertedPos.y = (convertedPos.y / (myRect.rect.height / 2f));

        float sqrMagnitude = convertedPos.sqrMagnitude; //no Sqrt calc here
        wind = sqrMagnitude > 1f ? convertedPos.normalized : convertedPos; //normalize only if bigger than 1 for not having overflow

        pointer.anchoredPosition = new Vector2(-wind.x * (myRect.rect.width / 2f), wind.y * (myRect.rect.height / 2f));

        // The heading uses the unclamped position; a point straight above centre gives atan2 of 90
        // degrees, minus 90, so 0.
        float angle = (Mathf.Atan2(convertedPos.y, convertedPos.x)) * 180 / Mathf.PI - 90;

        if (windSock != null) {
            // Strength is the squared distance, capped at 1, so a touch halfway to the edge gives
            // 0.25.
            windSock.SetWindSockSpeedAndDirection(Mathf.Clamp01(sqrMagnitude), angle);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        ConvertPoint(eventData);
    }

    public void OnPointerDown(PointerEventData eventData) {
        ConvertPoint(eventData);
    }

    void Start() {
        windSock = GameObject.FindObjectOfType<TGWindSock>();
        myRect = GetComponent<RectTransform>();
        pointer.anchoredPosition = Vector2.zero;
    }
}
