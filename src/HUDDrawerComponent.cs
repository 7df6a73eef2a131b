/*
 * Base for HUD drawers that slide in from a closed position to the left and fade a selected
 * background in or out. init records the open position and moves the drawer off to the left.
 * Subclasses then call moveDrawer every frame. showDrawer and hideDrawer only start a transition;
 * moveDrawer steps it until the drawer reaches its end and the state becomes STATE_OPENED or
 * STATE_CLOSED. Subclasses implement OnItemClick to react to their on/off items.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class HUDDrawerComponent : MonoBehaviour {

    public RectTransform myRect;
    public RectTransform drawer;
    public Image imgBackgroundSelected;
    public Image imgBackgroundDeselected;
    public Image imgDrawerDeselected;
    public Button btnDrawerDeselected;
    public Image imgDrawerSelected;
    public Button btnDrawerSelected;
    [HideInInspector]
    public const int STATE_OPENED = 1;
    public const int STATE_CLOSED = 2;
    public const int STATE_OPENING = 3;
    public const int STATE_CLOSING = 4;
    /// <summary>
    /// Holds one of the STATE_ constants and is set to STATE_CLOSED by init.
    /// </summary>
    public int state;

    /// <summary>
    /// Current x divided by the closed x, so it is 1 when fully closed and 0 when x is 0. It is
    /// computed before clamping, so it can briefly pass either end.
    /// </summary>
    public float percentMovement = 0;

    public bool animating = false;

    Color colorSelectedImage;

    public HUDDrawerCreateAutomatically drawerAutomatic;
    
    Vector2 firstPosition = Vector2.zero;
    Vector2 closedPosition = Vector2.zero;

    Vector2 desloc = Vector2.zero;

    public void init()
    {
        firstPosition = drawer.anchoredPosition;
        // Pushes the drawer left by its own width plus this component's width. For example, a
        // 500-wide drawer on a 100-wide component closes at x = -600.
        closedPosition = new Vector2(-drawer.sizeDelta.x - myRect.sizeDelta.x, 0);
        drawer.anchoredPosition = closedPosition;
        state = STATE_CLOSED;

        
        imgDrawerDeselected.enabled = true;
        btnDrawerDeselected.enabled = true;
        imgDrawerSelected.enabled = false;
        btnDrawerSelected.enabled = false;
        imgBackgroundSelected.enabled = false;

        // Only the alpha of this copy changes later; the RGB of the image's starting color is
        // kept.
        colorSelectedImage = imgBackgroundSelected.color;

    }
    public void moveDrawer()
    {
        if (state != STATE_CLOSED && state != STATE_OPENED)
        {
            desloc = drawer.anchoredPosition;
            animating = true;
            // Alpha rises 0.05 per frame when opening but falls only 0.005 per frame when closing.
            // When the drawer arrives, alpha snaps to 1 or 0.
            float addColor = (state == STATE_OPENING) ? 0.05F : 0.005F;
            switch (state)
            {
                case STATE_OPENING:
                    desloc.x += Screen.width * Time.deltaTime;
                    percentMovement = desloc.x / closedPosition.x;
                    if (desloc.x >= firstPosition.x)
                    {
                        desloc.x = firstPosition.x;
                        state = STATE_OPENED;

                        btnDrawerSelected.enabled = true;
                        percentMovement = 0;
                        colorSelectedImage.a = 1;
                    }
                    // Runs after the snap above, so on arrival alpha stays clamped at 1.
                    colorSelectedImage.a = (colorSelectedImage.a >= 1) ? 1 : colorSelectedImage.a + addColor;
                    

                    break;

                case STATE_CLOSING:
                    desloc.x -= Screen.width * Time.deltaTime;
                    percentMovement = desloc.x / closedPosition.x;
                    if (desloc.x <= closedPosition.x)
                    {
                        desloc.x = closedPosition.x;
                        state = STATE_CLOSED;

                        

                        // The deselected look and button come back only once the drawer is fully
                        // closed.
                        btnDrawerDeselected.enabled = true;
                        imgDrawerDeselected.enabled = true;
                        
                        imgDrawerSelected.enabled = false;
                        imgBackgroundSelected.enabled = false;

                        percentMovement = 1;
                        colorSelectedImage.a = 0;
                    }
                    colorSelectedImage.a = (colorSelectedImage.a <= 0) ? 0 : colorSelectedImage.a - addColor;
                    

                    break;


            }
            imgBackgroundSelected.color = colorSelectedImage;
            drawer.anchoredPosition = desloc;

        }
        else
        {
            // Marks the drawer as resting; HUDEngine reads this flag to start its icon spin.
            animating = false;
        }
    }

    public void showDrawer()
    {
        if(state == STATE_CLOSED)
        {
            MenuAudioManager.playClickSound();
            state = STATE_OPENING;
            imgDrawerDeselected.enabled = false;
            btnDrawerDeselected.enabled = false;
            imgDrawerSelected.enabled = true;
            // The selected button stays disabled while opening; moveDrawer enables it when the
            // drawer reaches the open position.
            btnDrawerSelected.enabled = false;
            imgBackgroundSelected.enabled = true;

            colorSelectedImage.a = 0;



        }

    }

    public void hideDrawer()
    {
        if(state == STATE_OPENED)
        {
            MenuAudioManager.playClickSound();
            state = STATE_CLOSING;

            // Both buttons stay disabled during closing, so no click can start a new transition
            // mid-slide.
            btnDrawerDeselected.enabled = false;
            btnDrawerSelected.enabled = false;


        }
    }

    public abstract void OnItemClick(HUDOnOffComponent onOffComponent);


	
}
