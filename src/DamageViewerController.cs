/*
 * Shows a blinking engine-damage panel. It subscribes to the aircraft's engine damage event, turns
 * each failure icon on or off as reported, and keeps a header and background visible while any
 * failure remains. Update flashes the active icons every DelayBlink seconds. When the last failure
 * clears, the panel and every icon are hidden. Start expects GameManager.instance and its aircraft
 * to exist already.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DamageViewerController : MonoBehaviour 
{
    // Tela de danos
    public Image OilLeakImg;
    /// <summary>
    /// Each flag records whether that failure is active; the icon's enabled state can't serve for
    /// this, since blinking toggles it.
    /// </summary>
    private bool OilLeaking;

    public Image PistonFailImg;
    private bool PistonFailing;

    public Image EngineFireImg;
    private bool EngineFiring;

    public Image EngineDmgImg;
    private bool EngineDmging;

    /// <summary>
    /// One phase shared by all icons, so the active ones flash together.
    /// </summary>
    private bool BlinkState;

    private float TimeBlink;
    private const float DelayBlink = 0.35f;

    public TextMeshProUGUI HeaderText;
    public Image BoxBackground;

    // Use this for initialization
    void Start () 
    {
        GameManager.instance.aircraft.instrumentsManager.engineDamaged += OnEngineDamaged;
    }


    private void OnDestroy()
    {
        // The check avoids dereferencing the manager when it has already been destroyed first.
        if (GameManager.instance != null)
        {
            GameManager.instance.aircraft.instrumentsManager.engineDamaged -= OnEngineDamaged;
        }
    }

    /// <summary>
    /// engineIndex is not used: TGEngineDamageManager keeps each failure on one engine at a time and
    /// clears the old engine before it moves a failure to another.
    /// </summary>
    void OnEngineDamaged(TGEngineDamageManager.EngineDamageTypes damageType, int engineIndex, bool state)
    {
        switch (damageType)
        {
            case TGEngineDamageManager.EngineDamageTypes.None:
                break;
            case TGEngineDamageManager.EngineDamageTypes.Fire:
               EngineFiring = state;
               EngineFireImg.enabled = state;
                break;
            case TGEngineDamageManager.EngineDamageTypes.Damage:
               EngineDmging = state;
               EngineDmgImg.enabled = state;
                break;
            case TGEngineDamageManager.EngineDamageTypes.OilLeak:
               OilLeaking = state;
               OilLeakImg.enabled = state;
                break;
            case TGEngineDamageManager.EngineDamageTypes.PistonFailure:
               PistonFailing = state;
               PistonFailImg.enabled = state;
                break;
            default:
                break;
        }

        if (OilLeaking || PistonFailing || EngineFiring || EngineDmging)
        {
            HeaderText.enabled = true;
            BoxBackground.enabled = true;

            // Setting the timer to the full delay makes the next Update blink at once, so a new
            // failure flashes immediately.
            TimeBlink = DelayBlink;
        }
        else if (!OilLeaking && !PistonFailing && !EngineFiring && !EngineDmging)
        {
            HeaderText.enabled = false;
            BoxBackground.enabled = false;

            // Hides every icon so the panel ends fully cleared, whatever phase the blink was in.
            OilLeakImg.enabled = false;
            PistonFailImg.enabled = false;
            EngineFireImg.enabled = false;
            EngineDmgImg.enabled = false;
        }

    }

    private void BlinkImgs()
    {
        BlinkState = !BlinkState;

        if (OilLeaking)
        {
            OilLeakImg.enabled = BlinkState;
        }
        if (PistonFailing)
        {
            PistonFailImg.enabled = BlinkState;
        }
        if (EngineFiring)
        {
           EngineFireImg.enabled = BlinkState;
        }

        if (EngineDmging)
        {
            EngineDmgImg.enabled = BlinkState;
        }
    }

    void Update () 
    {
        if (OilLeaking || PistonFailing || EngineFiring || EngineDmging)
        {
            TimeBlink += Time.deltaTime;
            // With DelayBlink at 0.35 s, each icon is shown for about 0.35 s and hidden for about
            // 0.35 s, plus up to one frame.
            if (TimeBlink > DelayBlink)
            {
                BlinkImgs();

                TimeBlink = 0;
            }
        }

    }
}
