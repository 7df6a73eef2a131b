using UnityEngine;
using UnityEngine.UI;

public class FSTargetHUD : MonoBehaviour
{
    private RectTransform MyRect;

    private Camera gameCamera;
    public RectTransform screen;
    private Image MyImg;

    public void ToggleTarget(bool value, Vector3 targetPosition)
    {
        if (value)
        {
            if (!MyImg.enabled)
            {
                MyImg.enabled = true;
            }

            Vector3 screenPos = gameCamera.WorldToScreenPoint(targetPosition); // get position on screen
            // Multiplying by the sign of z mirrors points behind the camera about the screen centre,
            // so the marker sits on the side nearest the target.
            Vector3 screenCentre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            MyRect.position = screenCentre + (screenPos - screenCentre) * Mathf.Sign(screenPos.z); // Set to screenpos, but if it is behind us we will invert the marker

            screenPos = MyRect.localPosition; // Clamp to the bounds of our canvas, so it doesn't go off screen
            // Keeps the marker 20 units inside each canvas edge. For example, a width of 800
            // clamps x to -380..380.
            screenPos.x = Mathf.Clamp(screenPos.x, -screen.rect.width / 2 + 20, screen.rect.width / 2 - 20);
            screenPos.y = Mathf.Clamp(screenPos.y, -screen.rect.height / 2 + 20, screen.rect.height / 2 - 20);
            // z is zeroed so the marker stays on the canvas plane.
            screenPos.z = 0;
            MyRect.localPosition = screenPos;
        }
        else
        {
            if (MyImg.enabled)
            {
                MyImg.enabled = false;
            }
        }
    }

    private void Start()
    {
        MyRect = GetComponent<RectTransform>();
        gameCamera = Camera.main;

        MyImg = GetComponent<Image>();
        MyImg.enabled = false;
    }
}
