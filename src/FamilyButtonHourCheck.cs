/*
 * Labels a family button with the flight hours its promo item requires. The item is found by
 * matching the parent object's name against each item's bundle. Update keeps looking for a
 * MenuPanelAircraft until one exists, then fills the text once.
 */
using UnityEngine;
using TMPro;

public class FamilyButtonHourCheck : MonoBehaviour
{
    public TextMeshProUGUI texto;
    MenuPanelAircraft menuPanel;

    void Start()
    {

    }

    void Update()
    {
        if (menuPanel == null)
        {
            menuPanel = FindObjectOfType<MenuPanelAircraft>();
            if (menuPanel)
            {

                // If no bundle matches, the text stays as it was, and the search is not retried
                // because menuPanel is now set.
                for (int i = 0; i < menuPanel.promoItens.promoItems.Length; i++)
                {
                    if (menuPanel.promoItens.promoItems[i].bundle.Trim() == transform.parent.name.Trim())
                    {
                        int horas = menuPanel.promoItens.promoItems[i].requiredHours;
                        int totalMin = horas * 60;
                        texto.text = getClock(totalMin);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Formats minutes as HH:MM with an Hour/Hours suffix, or as plain minutes under an hour: 150
    /// gives 02:30 Hours, 60 gives 01:00 Hour, 45 gives 45 MIN.
    /// </summary>
    public string getClock(int totalMinutes)
    {
        int Hours = totalMinutes / 60;
        int Minutes = totalMinutes - (Hours * 60);


        if (Hours <= 0)
        {
            return Minutes + " MIN";

        }

        string hoursText = (Hours < 10) ? "0" + Hours : "" + Hours;
        string minutesText = (Minutes < 10) ? "0" + Minutes : "" + Minutes;



        return hoursText + ":" + minutesText + ((Hours == 1) ? " Hour" : " Hours");
    }
}
