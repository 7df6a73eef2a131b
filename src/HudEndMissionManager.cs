/*
 * Shows the end-of-mission screen with the result and a breakdown of earned flight time.
 * setupEndMission picks the icon, title and buttons from the ending type. It then places the
 * summary by whether an ad is shown and whether the player is a premium member, and reads the
 * minutes flown. Rewarded-ad completions and purchases arrive through TGTools events, subscribed
 * in Awake and removed in OnDestroy; both redraw through updateScreen. The shown total adds the
 * played minutes once more for a watched video and once more for membership, and each bonus is
 * also added to GameManager.FlightHours.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HudEndMissionManager : MonoBehaviour {

	public enum TypeOfEnding{
		NEUTRAL,
		ACCOMPLISHED,
		FAIL
	}
	public GameObject topbarMenu;
	public GameObject tittle;
	public GameObject included;
	public GameObject texto;
	public RectTransform congratulationScreen;
	public GameObject painelWatchVideo;
	public GameObject painelVideoWatched;
	public GameObject painelMember;
	public GameObject painelNotMember;

	public Sprite iconAccomplished;
	public Sprite iconFailed;

	public Image icon;

	public TextMeshProUGUI textTittle;
	public TextMeshProUGUI textFlightHourTotal;

	public GameObject panelButtonAccomplished;
	public GameObject panelButtonFailed;

	bool videoWatched = false;
	bool hasSubscription = false;

	public int minutesPlayed = 0;

	public TextMeshProUGUI textTimePlayed;
	public TextMeshProUGUI textVideoWatched;
	public TextMeshProUGUI textPremiumClub;
	public TextMeshProUGUI textTotal;
	
	bool premiumClubHoursAdded = false;

	public float yPadrao = -40;
	public float yOffsetWithAd = -20;
	public float yOffsetWithoutAd = -20;
	public float yOffsetHasSubscription = -90;

	void Awake(){
		StartListening();
	}

	void OnDestroy(){
		StopListening();
	}

	public void StartListening(){
		TGTools.Ads.onRewardedCompleted += OnRewardedCompleted;
		TGTools.Billing.onPurchasedInApp+= OnItemPurchased;
	}
	public void StopListening(){
		if(TGTools.Billing!=null){
			TGTools.Ads.onRewardedCompleted -= OnRewardedCompleted;
			TGTools.Billing.onPurchasedInApp-=	OnItemPurchased;
		}
	}

	private void OnItemPurchased(string bundle){
		if(TGTools.Billing.IsPremiumClub()){
			hasSubscription = true;
			updateScreen();
		}
	}

	private void OnRewardedCompleted(TGInAppsCurrencyName currencyName,float currencyAmount){
		// Only completions of the REWARDED currency grant the video bonus.
		if (currencyName != TGInAppsCurrencyName.REWARDED) return;
		videoWatched = true;

		

		// minutesPlayed came from ComputeFlightHours divided by 60, so multiplying by 60 adds the
		// flown amount back in FlightHours units.
		GameManager.FlightHours +=  minutesPlayed * 60;
		updateScreen();
	}

	public void onClickShowVideo()
    {
		
		TGTools.Ads.ShowFullAd(TGInAppsCurrencyName.REWARDED,0);
	}

    public void setupEndMission(TypeOfEnding typeOfEnding)
    {
        gameObject.SetActive(true);
        topbarMenu.SetActive(true);
        HUDManager hudManager = FindObjectOfType<HUDManager>();

		
		// flightHoursTotalBeforePlay divided by 60 gives minutes, the unit getClock expects.
		textFlightHourTotal.text = "FLIGHT HOURS TOTAL: " + getClock((int)hudManager.flightHoursTotalBeforePlay / 60);
        
        TopBarGameUI topBar = topbarMenu.GetComponent<TopBarGameUI>();
        topBar.imageHome.sprite = topBar.sptFinished;


        icon.sprite = (typeOfEnding == TypeOfEnding.ACCOMPLISHED || typeOfEnding == TypeOfEnding.NEUTRAL) ? iconAccomplished : iconFailed;
        // NEUTRAL gets the accomplished icon and buttons but its own title.
        textTittle.text = (typeOfEnding == TypeOfEnding.ACCOMPLISHED) ? "MISSION ACCOMPLISHED" : (typeOfEnding == TypeOfEnding.FAIL) ? "MISSION FAILED" : "GREAT FLIGHT";
        textTittle.color = Color.white;

        panelButtonAccomplished.SetActive(typeOfEnding == TypeOfEnding.ACCOMPLISHED || typeOfEnding == TypeOfEnding.NEUTRAL);
        panelButtonFailed.SetActive(typeOfEnding == TypeOfEnding.FAIL);

		bool ctdAux = true;
		bool hasAd = true;

		if(TGTools.Billing.IsPremiumClub())
        {
			hasSubscription = true;
			hasAd = false;
        }
        else
        {
			hasSubscription = false;
			hasAd = true;
        }

		
		
        // Starts at yPadrao, adds the ad or no-ad offset, and for members adds
        // yOffsetHasSubscription. With the defaults, a member ends at -40 - 20 - 90 = -150 and a
        // non-member at -60.
        float apenasMissao = yPadrao;
		if(hasAd)
        {
			apenasMissao += yOffsetWithAd;
        }
        else
        {
			apenasMissao += yOffsetWithoutAd;
        }

		if (!hasSubscription)
        {
			tittle.SetActive(true);
			included.SetActive(true);
			texto.SetActive(ctdAux);
			
		}
        else
        {
			tittle.SetActive(false);
			included.SetActive(false);
			texto.SetActive(false);
			apenasMissao += yOffsetHasSubscription;
        }		

		congratulationScreen.anchoredPosition = new Vector2(congratulationScreen.anchoredPosition.x, apenasMissao);
		// Must be set before updateScreen, which uses it for every line and bonus.
		minutesPlayed = (int)(GameManager.ComputeFlightHours() / 60);

		
		updateScreen();
    }

    public void updateScreen()
	{
		// premiumClubHoursAdded keeps the membership bonus from being added again when
		// updateScreen reruns after a video or purchase.
		if(TGTools.Billing.IsPremiumClub() && !premiumClubHoursAdded)
        {
			GameManager.FlightHours += minutesPlayed * 60;
			premiumClubHoursAdded = true;
        }


		painelWatchVideo.SetActive(!videoWatched);
		painelVideoWatched.SetActive(videoWatched);
		painelMember.SetActive(hasSubscription);
		painelNotMember.SetActive(!hasSubscription);

		int toTextoVideo = (videoWatched) ? minutesPlayed : 0;
		int toTextoPremiumClub = (hasSubscription) ? minutesPlayed : 0;

		// For example, 45 minutes played with a video watched and membership gives 45 + 45 + 45 =
		// 135 minutes, shown as 02:15.
		int toTextoTotal = minutesPlayed + toTextoVideo + toTextoPremiumClub;


		textTimePlayed.text = getClock(minutesPlayed);
		textVideoWatched.text = getClock(toTextoVideo);
		textPremiumClub.text = getClock(toTextoPremiumClub);
		textTotal.text = getClock(toTextoTotal);


	}

	public string getClock(int totalMinutes)
    {
		int horas = totalMinutes / 60;
		int minutos = totalMinutes - (horas * 60);
		// Under an hour shows plain minutes, so 45 gives "45 MIN". Otherwise hours and minutes are
		// each padded to two digits, so 135 gives "02:15".
		if(horas <= 0)
        {
			return minutos + " MIN";
        }

		string stringHoras = (horas < 10) ? "0" + horas: "" + horas;
		string stringMinutos= (minutos < 10) ? "0" + minutos: "" + minutos;

		return stringHoras + ":" + stringMinutos;


	}
}
