/*
 * Implements an on-screen stick. Pointer down and drag convert the touch into an input vector in
 * -1..1 per axis, move the knob within a circle and place a rotated feedback arrow beyond it, and
 * pointer up recentres. Update sends that vector each frame to the aircraft's input manager and
 * fades the images in while held and out after release. StartCustom must run first, because until
 * then SetJoystick ignores pointer events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HUDJoystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public RectTransform rectJoystickParent;
    public RectTransform rectCenter;
    public RectTransform rectFeedback;
    public Image imgArea, imgBorda, imgCenter, imgFeedBack;

    private enum ClickEventType { Click, Release }
    private ClickEventType lastEvent = ClickEventType.Release;
    private Vector2 area, halfArea, pos;
    private float maxDesloc;
    private Vector2 input;
    private Color colorDesloc;
    private Vector3 deslocRot;
    private TGAircraft myAircraft;
    private bool initialized = false;

    public void StartCustom(GameManager gameManager)
    {
        this.area = rectJoystickParent.sizeDelta;
        this.halfArea = area / 2;
        // maxDesloc is the knob centre's travel radius: with a 200-wide parent and a 60-wide knob,
        // halfArea.x is 100 and maxDesloc is 70.
        this.maxDesloc = halfArea.x - rectCenter.sizeDelta.x / 2;
        this.myAircraft = gameManager.aircraft;
        initialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha steps are per frame, not time-scaled, so a full fade from 0.3 to 1 takes 35
        // frames.
        float alphaChange = 0.02f, feedbackAlphaChange = 0.02f;
        switch (lastEvent)
        {
            case ClickEventType.Click:
                alphaChange = 0.02f;
                feedbackAlphaChange = 0.02f;
                GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.AILERON, input.x, true);
                GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR, input.y, true);
                break;
            case ClickEventType.Release:
                alphaChange = -0.02f;
                feedbackAlphaChange = -0.04f;
                // On release input is zero, so the aileron centres, but elevator is not written
                // here and keeps whatever was last set.
                GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.AILERON, input.x, true);
                break;

            default:
                break;
        }

        colorDesloc = imgFeedBack.color;
        // The feedback arrow fades out twice as fast as it fades in.
        colorDesloc.a = Mathf.Clamp(colorDesloc.a + feedbackAlphaChange, 0, 1);
        imgFeedBack.color = colorDesloc;

        colorDesloc = imgArea.color;
        // The stick images bottom out at 0.3 alpha so they stay visible, while the arrow can fade
        // to 0.
        colorDesloc.a = Mathf.Clamp(colorDesloc.a + alphaChange, 0.3f, 1);
        imgArea.color = colorDesloc;

        colorDesloc = imgBorda.color;
        colorDesloc.a = Mathf.Clamp(colorDesloc.a + alphaChange, 0.3f, 1);
        imgBorda.color = colorDesloc;

        colorDesloc = imgCenter.color;
        colorDesloc.a = Mathf.Clamp(colorDesloc.a + alphaChange, 0.3f, 1);
        imgCenter.color = colorDesloc;
    }

    private void SetJoystick(PointerEventData eventData, ClickEventType eventType)
    {
        if (!initialized)
            return;
        lastEvent = eventType;
        switch (eventType)
        {
            case ClickEventType.Click:

                RectTransformUtility.ScreenPointToLocalPointInRectangle(rectJoystickParent, eventData.position, eventData.pressEventCamera, out input);
                // The local point is measured from the parent's pivot. Dividing by halfArea and
                // subtracting 1 maps 0..2×halfArea to -1..1, so 150 with halfArea 100 gives 0.5.
                input.x = input.x / halfArea.x - 1;
                input.y = input.y / halfArea.y - 1;
                input = new Vector2(Mathf.Clamp(input.x, -1, 1), Mathf.Clamp(input.y, -1, 1));

                print(input);

                // Both axes scale by halfArea.x, and the clamp is square while the knob's range is
                // circular. Input (1,1) scales to (100,100), whose magnitude of 141 exceeds 70, so
                // the knob sits at about (49.5,49.5).
                if ((input * halfArea.x).magnitude >= maxDesloc)
                {
                    pos = input.normalized * maxDesloc;
                }
                else
                {
                    pos = input * halfArea.x;
                }
                rectCenter.anchoredPosition = pos;
                // The arrow sits 1.475 times farther out, and its Atan2 angle of the negated
                // position points it back toward the centre, for example -135° for an upper-right
                // position.
                pos = pos * 1.475f;
                rectFeedback.anchoredPosition = pos;
                deslocRot = rectFeedback.localEulerAngles;
                deslocRot.z = Mathf.Atan2(-pos.y, -pos.x) * Mathf.Rad2Deg;
                rectFeedback.localEulerAngles = deslocRot;
                break;
            case ClickEventType.Release:
                input = Vector2.zero;
                if (myAircraft.autoPilot.altitudeController.enabled)
                {
                    GameManager.instance.aircraft.inputManager.SetInput(TGControllerSurface.ELEVATOR, myAircraft.inputManager.GetInput(TGControllerSurface.ELEVATOR), true);
                }
                pos = input;
                rectCenter.anchoredPosition = pos;
            break;


            default:
                print("Deu ruim");
                break;
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        print("Clicked");
        SetJoystick(eventData, ClickEventType.Click);
    }
    public void OnDrag(PointerEventData eventData)
    {
        SetJoystick(eventData, ClickEventType.Click);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        print("Released");
        SetJoystick(eventData, ClickEventType.Release);
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        SetJoystick(eventData, ClickEventType.Click);
    }
}
