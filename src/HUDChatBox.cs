/*
 * Slides a text box horizontally from closedPosition to firstPosition, keeps it shown for a set
 * time, then slides it back. The current phase is one of four int state constants. While in a
 * transition state, Update moves the rect by one screen width per second; while shown, it counts
 * elapsed time toward the close. Setting new text flags a background resize that runs on the
 * second following Update.
 */
using UnityEngine;
using TMPro;
public class HUDChatBox : MonoBehaviour {

    public TextMeshProUGUI texto;
    public RectTransform background;
    public RectTransform myRect;
    bool updateSizeBackground = false;
    int ctd = 0;

    const int STATE_HIDE = 0;
    const int STATE_SHOW = 1;
    const int STATE_SHOW_TO_HIDE = 2;
    const int STATE_HIDE_TO_SHOW = 3;

    public int state = STATE_SHOW;

    public Vector2 firstPosition;
    public Vector2 closedPosition;

    Vector2 desloc;

    /// <summary>
    /// The one-argument showBox sets this to 10000 seconds, so that box stays until hideBox is
    /// called.
    /// </summary>
    float timeInSecondsToClose = 0;
    float time = 0;

	void Start () {
        myRect.anchoredPosition = closedPosition;
        hideBox();
    }

    public void showBox(string text)
    {
        updateChatBox(text);
        timeInSecondsToClose = 10000;
        time = 0;
        state = STATE_HIDE_TO_SHOW;
    }

    public void showBox(string text, float timeInSeconds)
    {
        updateChatBox(text);
        timeInSecondsToClose = timeInSeconds;
        time = 0;
        state = STATE_HIDE_TO_SHOW;
    }

    public void hideBox()
    {
        state = STATE_SHOW_TO_HIDE;
    }

    void Update()
    {
        if(updateSizeBackground)
        {
            ctd++;
            // ctd is reset to 0 whenever the text changes, so the resize runs only when ctd
            // reaches 2. This reads textBounds a frame after the new text was assigned rather than
            // in the same frame.
            if(ctd > 1)
            {
                updateSizeBackground = false;
                updateSize();
            }
        }

        if(state == STATE_SHOW_TO_HIDE || state == STATE_HIDE_TO_SHOW)
        {
            desloc = myRect.anchoredPosition;
            switch(state)
            {
                case STATE_HIDE_TO_SHOW:
                    // Moves at Screen.width units per second; on a 1920-pixel-wide screen that is
                    // 1920 units per second. The position is clamped at the target, and the state
                    // becomes shown.
                    desloc.x += Screen.width * Time.deltaTime;
                    if(desloc.x >= firstPosition.x)
                    {
                        desloc.x = firstPosition.x;
                        state = STATE_SHOW;
                    }
                
                   
                break;

                case STATE_SHOW_TO_HIDE:
                    desloc.x -= Screen.width * Time.deltaTime;
                    if(desloc.x <= closedPosition.x)
                    {
                        desloc.x = closedPosition.x;
                        state = STATE_HIDE;
                    }
                break;


            }
            myRect.anchoredPosition = desloc;

        }else if(state == STATE_SHOW)
        {
            time += Time.deltaTime;
            // Starts the slide-out once the shown time passes the limit set by showBox.
            if(time > timeInSecondsToClose)
            {
                hideBox();
            }
        }
    }

    private void updateChatBox(string newText)
    {
        texto.text = newText;
        updateSizeBackground = true;
        ctd = 0;
    }

    void updateSize()
    {
        float height = texto.textBounds.size.y;
        // Adds 20 units of padding to the measured text height and keeps the background's width.
        background.sizeDelta = new Vector2(background.sizeDelta.x, height + 20);
    }



}
