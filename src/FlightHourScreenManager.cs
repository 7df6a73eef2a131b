/*
 * Shows the flight-hours reward screen. showScreen picks the premium or non-premium text, moves
 * the panel above the rest of the menu and calls updateEarns. updateEarns compares
 * GameManager.FlightHours with each promo item's requiredHours and shows each entry as earned or
 * locked. It also marks newly earned entries in PlayerPrefs. lstErns, lstNotErns and both text
 * arrays are indexed in step with promoItems, so each needs at least that many entries.
 */
using UnityEngine;
using TMPro;

public class FlightHourScreenManager : MonoBehaviour
{
    public PromoItemsManager promoItens;
    public GameObject[] lstErns;
    public GameObject[] lstNotErns;
    public TextMeshProUGUI[] lstErnsTexts;
    public TextMeshProUGUI[] lstNotErnsTexts;
    public TextMeshProUGUI textDescription;
    TopBarMenu topBarMenu;

    string TextToShowIfNotPremium = "These exclusive aircraft you earn with FLIGHT HOURS. Earn FLIGHT HOURS by playing MISSIONS, FREE FLIGHT or MULTIPLAYER modes. Join the Premium Club to earn a 2x multiplier of FLIGHT HOURS in every flight.";
    string TextToShowIfIsPremium = "These exclusive aircraft you earn with FLIGHT HOURS. Earn FLIGHT HOURS by playing MISSIONS, FREE FLIGHT or MULTIPLAYER modes. You're already a member of Premium Club earning 2x FLIGHT HOURS in every flight.";



    public void showScreen(bool ifNecessaryOpenPainel)
    {
        if (TGTools.Billing.IsPremiumClub())
        {
            textDescription.text = TextToShowIfIsPremium;

        }
        else
        {
            textDescription.text = TextToShowIfNotPremium;
        }

        if (topBarMenu == null)
        {
            topBarMenu = FindObjectOfType<TopBarMenu>();
        }
        gameObject.SetActive(true);
        // Reparenting to the TopBarMenu's grandparent and moving to the last sibling draws the
        // panel over the other menu content; passing true keeps its world position.
        transform.SetParent(topBarMenu.transform.parent.parent, true);
        transform.SetAsLastSibling();
        updateEarns(ifNecessaryOpenPainel);
    }

    public void updateEarns(bool ifNecessaryOpenPainel)
    {
        if (topBarMenu == null)
        {
            topBarMenu = FindObjectOfType<TopBarMenu>();
        }
        // FlightHours is in seconds; hours here is whole minutes.
        int hours = (int)GameManager.FlightHours / 60;
        bool newErnOpen = false;
        for (int i = 0; i < promoItens.promoItems.Length; i++)
        {
            int horas = promoItens.promoItems[i].requiredHours;
            int totalMin = horas * 60;
            // The earned label always shows whole hours; requiredHours 5 gives "5:00 HOURS".
            lstErnsTexts[i].text = horas + ":" + "00 " + ((horas == 1) ? "HOUR" : "HOURS");
            // Compares whole minutes against required minutes; it is true once requiredHours are
            // flown, as the Fly button grants them.
            if (hours >= totalMin)
            {
                lstErns[i].SetActive(true);
                lstNotErns[i].SetActive(false);
                // 6969 is the stored marker for an index already announced, so each newly earned
                // entry sets newErnOpen only once.
                int valor = PlayerPrefs.GetInt("FH_PLANE" + i);

                if (valor != 6969)
                {
                    newErnOpen = true;
                    PlayerPrefs.SetInt("FH_PLANE" + i, 6969);
                }
            }
            else
            {
                lstErns[i].SetActive(false);
                lstNotErns[i].SetActive(true);
                // Shows the remaining amount; with 300 required and 120 reached, 180 is passed to
                // TopBarMenu.getClock.
                lstNotErnsTexts[i].text = topBarMenu.getClock(totalMin - hours) + " TO GO";
            }
        }

        // The recursion stops after one level: showScreen calls updateEarns with false, and by
        // then the markers are already written.
        if (newErnOpen && ifNecessaryOpenPainel)
        {
            showScreen(false);
        }
    }

    public void onOKClicked()
    {
        if (!TGTools.Billing.IsPremiumClub())
        {
            TGTools.Subscription.ShowSubscriptionCanvas();
        }
    }

}
