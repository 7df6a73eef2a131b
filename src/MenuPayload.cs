/*
 * Turns the payload slider into the shown cargo weight. The slider value is stored in the menu
 * settings and passed to the spawn controller. OnEnable finds the aircraft and spawn controller
 * before Start runs, so both calls to ChangePayload have them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[DisallowMultipleComponent]
public class MenuPayload : MonoBehaviour
{
    #region Inspector
    public TextMeshProUGUI payloadText;
    public Slider payloadSlider;
    public float maxTonsPayload;
    #endregion

    #region Privates
    float payload;
    TGAircraft aircraft;
    MenuSpawnController menuSpawnController;
    #endregion

    #region Unity Methods
    void OnEnable()
    {
        aircraft = GameObject.FindObjectOfType<TGAircraft>();
        menuSpawnController = GameObject.FindObjectOfType<MenuSpawnController>();
        ChangePayload();
    }

    private void Start()
    {
        Initialize();
        ChangePayload();
    }

    void OnDisable()
    {
        
    }
    #endregion

    public void Initialize()
    {
    }

    public void ChangePayload()
    {
        payload = payloadSlider.value;

        GameManager.MenuConfigs.Payload = payload;

        Vector2 weightRange = aircraft.instrumentsManager.GetMinMaxWeightKG_UI();
        // The slider value works as a fraction between the aircraft's min and max weight. For
        // example, a range of 20000 to 60000 kg at 0.5 gives 40000 kg, shown as "40.00 TON".
        float currentPayload = weightRange.x + (weightRange.y - weightRange.x) * payload;
        currentPayload = currentPayload / 1000;

        payloadText.text = "Payload\n" + currentPayload.ToString("0.00") + " TON";

        menuSpawnController.SetCargo(payload);
    }
}
